/*
 * Wraps one input field's UI by finding its text box, edit button, status icons, error text and
 * title by child name under a given container, and holds the entered Value. Validate clears the
 * status display, runs the supplied ValidationFunc on Value, then shows either the confirmed icon
 * or the error text with the failed icon. ValidationResult carries that function's verdict and
 * message.
 */
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;
using InputField = UnityEngine.UI.InputField;

namespace Assets.Scripts.Game.UI.Controller.Auth
{
	public class AuthorizationField
	{
		public AuthorizationField(RectTransform parent, InputField.ContentType contentType,
		                          ValidationFunc validateFunc)
		{
			ContentType = contentType;
			Parent = parent;
			TextField = Parent.GetComponentNamed<Text>("TextBox");
			EditButton = Parent.GetComponentNamed<Button>("EditButton");
			ConfirmedIcon = Parent.GetComponentNamed<RectTransform>("ConfirmedIcon");
			FailedIcon = Parent.GetComponentNamed<RectTransform>("FailedIcon");
			ErrorText = Parent.GetComponentNamed<LocalisedText>("ErrorText");
			Title = Parent.GetComponentNamed<LocalisedText>("Title");
			ValidateFunc = validateFunc;
			Value = string.Empty;
			Reset();
		}

		public Button EditButton { get; private set; }
		public RectTransform Parent { get; private set; }
		public Text TextField { get; private set; }
		public LocalisedText Title { get; private set; }
		public RectTransform ConfirmedIcon { get; private set; }
		public RectTransform FailedIcon { get; private set; }
		public LocalisedText ErrorText { get; private set; }
		public InputField.ContentType ContentType { get; private set; }
		private ValidationFunc ValidateFunc { get; set; }

		public string Value { get; set; }

		/// <summary>
		/// Hides all three status elements so no verdict is shown; the constructor calls it so a
		/// new field starts neutral.
		/// </summary>
		public void Reset()
		{
			ErrorText.gameObject.SetActive(false);
			FailedIcon.gameObject.SetActive(false);
			ConfirmedIcon.gameObject.SetActive(false);
		}

		public bool Validate()
		{
			Reset();
			// Value is empty until a caller sets it.
			ValidationResult validationResult = ValidateFunc.Invoke(Value);

			if (!validationResult.Valid)
			{
				Error(validationResult.ErrorText);
				return false;
			}

			ConfirmedIcon.gameObject.SetActive(true);
			return true;
		}

		/// <summary>
		/// Can also be called on its own to show a message that ValidateFunc did not produce; it
		/// hides the confirmed icon so the field never shows both outcomes at once.
		/// </summary>
		public void Error(string error)
		{
			ErrorText.gameObject.SetActive(true);
			ErrorText.SetFormatValues(error);
			FailedIcon.gameObject.SetActive(true);
			ConfirmedIcon.gameObject.SetActive(false);
		}
	}

	public class ValidationResult
	{
		public ValidationResult(bool valid, string errorText = "")
		{
			Valid = valid;
			ErrorText = errorText;
		}

		public string ErrorText { get; private set; }
		public bool Valid { get; private set; }
	}
}
