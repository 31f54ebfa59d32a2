/*
 * Inspector references for one citizen: the object toggled to show its reward button, and that
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerousCitizen : MonoBehaviour
{
    public GameObject ButtonHolder;
    public Button Button;
}
