/*
 * Base for authorization screens that gathers input fields and checks them together.
 * SetupAuthorizationField finds the named container under RootTransform, wraps it in an
 * AuthorizationField and keeps it, and Validate runs each kept field's own check in registration
 * order.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Auth
{
    public class AbstractAuthorizationScreenController : AbstractCanvasController
    {
        private List<AuthorizationField> authorizationFields;

        protected AbstractAuthorizationScreenController(GameManager gameManager, AbstractController parent) : base(
            gameManager, parent)
        {
            authorizationFields = new List<AuthorizationField>();
        }

        protected AuthorizationField SetupAuthorizationField(string fieldName, InputField.ContentType contentType,
            ValidationFunc validationFunc)
        {
            RectTransform parent = RootTransform.GetComponentNamed<RectTransform>(fieldName);
            AuthorizationField authorizationField = new AuthorizationField(parent, contentType, validationFunc);
            authorizationFields.Add(authorizationField);
            return authorizationField;
        }

        protected bool Validate()
        {
            bool valid = true;
            foreach (AuthorizationField field in authorizationFields)
            {
                // Uses &= rather than && so every field is still checked and shows its status even
                // after an earlier one fails; with no fields registered the result stays true.
                valid &= field.Validate();
            }

            return valid;
        }
    }
}
