/*
 * Base for integration tests. Start builds a game object carrying the test game manager, test
 * asset database and input manager. A coroutine then checks once per frame until the manager
 * reports initialised, and then calls the subclass's BeginTest. Disabling the component runs
 * CleanupTest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractIntegrationTest : MonoBehaviour
{
    protected IntegrationTestGameManager gameManager;

    public abstract void BeginTest();

    public void Start()
    {
        gameManager = new GameObject("IntegrationTestGameManager", typeof(IntegrationTestGameManager), typeof(IntegrationTestAssetDB), typeof(Assets.Scripts.Engine.Input.InputManager)).GetComponent<IntegrationTestGameManager>();

        StartCoroutine(WaitForInit());
    }

    IEnumerator WaitForInit()
    {
        while (!gameManager.IsInitialised)
        {
            yield return new WaitForEndOfFrame();
        }

        BeginTest();
    }

    public virtual void CleanupTest()
    {

    }

    public void OnDisable()
    {
        CleanupTest();
    }
}
