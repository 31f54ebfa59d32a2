/*
 * Base class for a tree of scene entities whose lifecycle calls (Initialise, Deinitialise,
 * GameReset, GameUpdate, GameLateUpdate, DebugDraw) each run this entity's own virtual hook first
 * and then recurse into its children. AddChild links the two bubble event systems both ways: the
 * parent forwards events down to the child, and the child forwards events up to the parent.
 * Removal is split in two: RemoveChild cuts the event links at once but only queues the child, and
 * the parent's next GameUpdate takes it out of the list, clears its Parent and runs the callback.
 * Unity physics callbacks are forwarded to overridable Entity* hooks.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Debug;
using Assets.Scripts.Engine.Events;
using UnityEngine;

namespace Assets.Scripts.Engine.Game.Entities
{
	public abstract class GameEntity : AbstractBubbleEventDispatcherBehaviour
	{
		protected List<GameEntity> children = new List<GameEntity>();
		/// <summary>
		/// Children queued by RemoveChild, mapped to the callback to run when the parent's next
		/// GameUpdate detaches them; a null value means there is no callback.
		/// </summary>
		protected Dictionary<GameEntity, System.Action<GameEntity>> childrenPendingRemoval;

		public GameEntity()
		{
			childrenPendingRemoval = new Dictionary<GameEntity, System.Action<GameEntity>>();
			eventSystem = new global::Assets.Scripts.Engine.Events.BubbleEventSystem(null);
		}

		public GameEntity Parent
		{
			get; private set;
		}

		public void AddChild(GameEntity child)
		{
			child.Parent = this;
			eventSystem.AddBubbleDownAction(child.EventSystem.HandleEvent);
			child.eventSystem.SetBubbleUpAction(eventSystem.HandleEvent);
			children.Add(child);
		}

		public void RemoveChild(GameEntity child)
		{
			RemoveChild(child, (System.Action<GameEntity>)null);
		}

		public void RemoveChild(GameEntity child, System.Action detachedCallback)
		{
			RemoveChild(child,
			            (GameEntity entity) =>
			            {
			            	detachedCallback();
			            });
		}

		public void RemoveChild(GameEntity child, System.Action<GameEntity> detachedCallback)
		{
			RemoveChild<GameEntity>(child, detachedCallback);
		}

		public void RemoveChild<T>(T child, System.Action<T> detachedCallback)
			where T : GameEntity
		{
			// A second request for a child that is already queued is ignored, so only the first
			// callback is kept.
			if (childrenPendingRemoval.ContainsKey(child) == false)
			{
				System.Action<GameEntity> callback =
					(GameEntity entity)=>
					{
						detachedCallback(child);
					};

				// Storing null rather than the wrapper lets GameUpdate skip the call entirely.
				if (detachedCallback == null)
					callback = null;

				// To remove child correctly disconnect the event system too
				eventSystem.RemoveBubbleDownAction(child.EventSystem.HandleEvent);
				child.eventSystem.SetBubbleUpAction(null);

				childrenPendingRemoval.Add(child, callback);
			}
		}

		public void Destroy(bool immediate = false)
		{
			// This uses Unity's object truth test, which is false both for no parent and for a
			// parent that has already been destroyed.
			if (Parent)
			{
				Parent.RemoveChild(this);
			}

			// DestroyImmediate removes the object at once, while Destroy defers removal to the end
			// of Unity's current frame.
			if (immediate)
			{
				DestroyImmediate(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void Initialise()
		{
			OnInitialise();

			foreach (GameEntity child in children)
				child.Initialise();
		}

		protected virtual void OnInitialise()
		{
		}

		public void Deinitialise()
		{
			OnDeinitialise();

			// Children are deinitialised before the list is cleared, so the whole subtree is torn
			// down in pre-order.
			foreach (GameEntity child in children)
				child.Deinitialise();

			// Clear down data, Destroy will remove the node from the parent
			children.Clear();
			Parent = null;
		}

		protected virtual void OnDeinitialise()
		{
		}

		public void GameReset()
		{
			OnReset();

			foreach (GameEntity child in children)
				child.GameReset();
		}

		protected virtual void OnReset()
		{
		}

		public void GameUpdate(float dt)
		{
			OnGameUpdate(dt);

			// Do some cleanup of any child that was requesting a removal
			foreach(var child in childrenPendingRemoval.Keys)
			{
				children.Remove(child);
				child.Parent = null;
				System.Action<GameEntity> detachedCallback = childrenPendingRemoval[child];
				if(detachedCallback != null)
					detachedCallback(child);
			}
			// The queue is cleared only after the loop, because removing entries while enumerating
			// the keys would invalidate the enumerator.
			childrenPendingRemoval.Clear();

			foreach (GameEntity child in children)
				child.GameUpdate(dt);
		}

		protected virtual void OnGameUpdate(float dt)
		{
		}

		public void GameLateUpdate(float dt)
		{
			OnGameLateUpdate(dt);

			foreach (GameEntity child in children)
				child.GameLateUpdate(dt);
		}

		protected virtual void OnGameLateUpdate(float dt)
		{

		}

		// Engines callbacks
		void OnCollisionEnter(Collision collision)
		{
			EntityCollisionEnter(collision);
		}

		void OnCollisionStay(Collision collision)
		{
			EntityCollisionStay(collision);
		}

		void OnCollisionExit(Collision collision)
		{
			EntityCollisionExit(collision);
		}

		protected virtual void EntityCollisionEnter(Collision collision)
		{

		}

		protected virtual void EntityCollisionStay(Collision collision)
		{

		}

		protected virtual void EntityCollisionExit(Collision collision)
		{

		}

		void OnTriggerEnter(Collider other)
		{
			EntityTriggerEnter(other);
		}

		void OnTriggerStay(Collider other)
		{
			EntityTriggerStay(other);
		}

		void OnTriggerExit(Collider other)
		{
			EntityTriggerExit(other);
		}

		protected virtual void EntityTriggerEnter(Collider other)
		{

		}

		protected virtual void EntityTriggerStay(Collider other)
		{

		}

		protected virtual void EntityTriggerExit(Collider other)
		{

		}

		public void DebugDraw()
		{
			OnDebugDraw();

			foreach (GameEntity child in children)
				child.DebugDraw();
		}

		protected virtual void OnDebugDraw()
		{
		}
	}
}
