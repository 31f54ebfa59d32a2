/*
 * Base for MonoBehaviours whose update, late update, fixed update, input and deinitialise hooks
 * are virtual and empty by default, while initialisation returns a new empty task chain for
 * subclasses to override.
 */
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;

using UnityEngine;

namespace Assets.Scripts.Engine.Game {
public abstract class AbstractGameComponent : MonoBehaviour {
    protected AbstractGameComponent() {
    }

    public virtual TaskChain GetInitialisationTasks() {
        return new TaskChain();
    }

    public virtual void Deinitialise() {
    }

    public virtual void GameUpdate(float dt) {
    }

    public virtual void GameLateUpdate(float dt) {
    }

    public virtual void GameFixedUpdate(float dt) {
    }

    public virtual void ProcessInput(InputState input) {
    }
}
}
