/*
 * Every frame, in the editor as well, recolours the sibling Text from the chosen Colour and clears
 * its material. It also adds or removes Shadow and Outline components to match the shadow flag.
 */
using Assets.Scripts.Engine.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI {
		[ExecuteInEditMode]
		public class CubeTextEffect : MonoBehaviour {
				public enum Colour {
						Green = 0x9CBFA2,
						Red = 0xCA7C83,
						White = 0xFFFFFF,
						Brown = 0x343025,
						Blue = 0x7CA3CA,
				}


				[SerializeField]
				private Colour colour;

				[SerializeField]
				private bool shadow;

				public void SetColour(Colour colour) {
						this.colour = colour;
				}

				void Update() {
						var text = GetComponent<Text>();

						// The enum's underlying int is what ColorUtils.IntToColour receives.
						text.color = ColorUtils.IntToColour((int)colour);
						text.material = null;

						var shadowComponent = GetComponent<Shadow>();
						var outLineComponent = GetComponent<Outline>();

						if (shadow) {
								if (!shadowComponent) {
										gameObject.AddComponent<Shadow>();
										shadowComponent = GetComponent<Shadow>();
										// The (1, -2) offset is set only on a Shadow created here;
										// one already present keeps its own distance.
										shadowComponent.effectDistance = new Vector2(1, -2);
								}

								if (!outLineComponent) {
										gameObject.AddComponent<Outline>();
								}
						} else {
								if (outLineComponent) {
										DestroyImmediate(outLineComponent);
								}

								if (shadowComponent) {
										DestroyImmediate(shadowComponent);
								}
						}
				}
		}
}
