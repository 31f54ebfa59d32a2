/*
 * Component holding a localisation ID and a day amount (default 1) whose Awake and pause handlers
 * do nothing.
 */
using UnityEngine;

public class CloseAppNotification : MonoBehaviour
{
    public string localisationId;
    public float dayAmount = 1f;

    public void Awake()
    {
    }

    public void OnApplicationPause(bool pausingApp)
    {
    }
}
