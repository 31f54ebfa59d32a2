/*
 * Moves one UI particle. Init seeds its life, direction, speed, scale, rotation and lifetime
 * modifiers. Each UpdateParticle(dt) call reshapes scale, alpha and velocity by elapsed life,
 * clamps velocity, moves and spins the transform, and spends dt of life. Curve-type modifiers are
 * sampled at the elapsed fraction; others act as a single end value blended toward over the
 * particle's life.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.Elements.ParticleSystem
{
	class UIParticle : MonoBehaviour
	{
		private Vector3 Velocity;
		private UIParticleFloatValues AngularVelocity;
		private UIParticleVector2Values LifetimeScale;
		public Color ParticleColor;
		private UIParticleFloatValues LifetimeAlpha;
		private UIParticleVector2Values LifetimeVelocity;
		private UIParticleVector2Values VelocityLimit;
		private float VelocityDampen;

		private float startLife;
		private Vector2 startScale;
		private float startAlpha;
		private float startSpeed;

		private Vector3 StartDirection;

		public float Life { get; private set; }

		private Vector2 scale;
		public bool Alive
		{
			get { return Life > 0; }
		}

		public float LifePercent
		{
			// Runs from 0 at spawn to 1 at death: with startLife 2 and Life 0.5 it is 1 - 0.25 =
			// 0.75.
			get { return 1 - (Life / startLife); }
		}

		public Vector2 Scale
		{
			get { return scale; }
			set
			{
				scale = value;
				transform.localScale = value;
			}
		}


		public void Init(float life, Vector3 startDirection, float speed, Vector2 scale, UIParticleFloatValues startRotation,
			UIParticleFloatValues angularVelocity, UIParticleVector2Values lifetimeScale, Color startColor, UIParticleFloatValues lifetimeAlpha,
			UIParticleVector2Values lifetimeVelocity, UIParticleVector2Values lifetimeVelocityLimit, float velocityDampen)
		{
			startLife = Life = life;
			StartDirection = startDirection;
			startSpeed = speed;
			Scale = startScale = scale;

			AngularVelocity = angularVelocity;
			LifetimeScale = lifetimeScale;
			ParticleColor = startColor;
			LifetimeAlpha = lifetimeAlpha;
			LifetimeVelocity = lifetimeVelocity;
			VelocityLimit = lifetimeVelocityLimit;
			VelocityDampen = velocityDampen;

			transform.Rotate(0, 0, startRotation.GetValue(0));

			Velocity = startDirection * startSpeed;
		}

		public void UpdateParticle(float dt)
		{
			if (!Alive)
				return;

			if (LifetimeScale != null)
			{
				if (LifetimeScale is CurveVectorValueAtTime)
				{
					// Curve values are offsets added to the start scale, not absolute sizes.
					Scale = LifetimeScale.GetValue(LifePercent) + startScale;
				}
				else
				{
					Scale = Vector2.Lerp(startScale, LifetimeScale.GetValue(1), LifePercent);
				}
			}

			if (LifetimeAlpha != null)
			{
				if (LifetimeAlpha is CurveFloatValueAtTime)
				{
					ParticleColor = new Color(ParticleColor.r, ParticleColor.g, ParticleColor.b, LifetimeAlpha.GetValue(LifePercent));
				}
				else
				{
					// The lerp starts from the current alpha, which each earlier call has already
					// moved, so the fade is not linear in LifePercent.
					ParticleColor = new Color(ParticleColor.r, ParticleColor.g, ParticleColor.b, Mathf.Lerp(ParticleColor.a, LifetimeAlpha.GetValue(1), LifePercent));
				}
			}

			if (LifetimeVelocity != null)
			{
				if (LifetimeVelocity is CurveVectorValueAtTime)
				{
					Velocity = LifetimeVelocity.GetValue(LifePercent);
					Velocity += StartDirection * startSpeed;
				}
				else
				{
					Velocity = Vector3.Lerp(StartDirection * startSpeed, LifetimeVelocity.GetValue(1), LifePercent);
				}
			}

			if (VelocityLimit != null)
			{
				// Past the limit, a component moves VelocityDampen toward zero once per call,
				// regardless of dt.
				if (Mathf.Abs(Velocity.x) > VelocityLimit.GetValue(LifePercent).x)
				{
					if (Velocity.x < 0)
					{
						Velocity += new Vector3(VelocityDampen, 0, 0);
					}
					else
					{
						Velocity -= new Vector3(VelocityDampen, 0, 0);
					}
				}

			    if (Mathf.Abs(Velocity.y) > VelocityLimit.GetValue(LifePercent).y)
				{
					if (Velocity.y < 0)
					{
						Velocity += new Vector3(0, VelocityDampen, 0);
					}
					else
					{
						Velocity -= new Vector3(0, VelocityDampen, 0);
					}
				}
			}

			var parent = (RectTransform)transform.parent.transform;
			var parentScale = new Vector3(parent.rect.width, parent.rect.height, 0);
			// Velocity is in parent-relative units: (0.1, 0) inside an 800-wide parent moves 80 ×
			// dt.
			var vel = new Vector3(Velocity.x * parentScale.x, Velocity.y * parentScale.y, 0);
			transform.localPosition += vel * dt;
			// The sampled angular value is applied as degrees once per call, not scaled by dt.
			transform.Rotate(0, 0, AngularVelocity.GetValue(LifePercent));


			// Once Life reaches 0 or below, Alive turns false and later calls return at the top.
			Life -= dt;
		}
	}
}
