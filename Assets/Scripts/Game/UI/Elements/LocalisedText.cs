/*
 * A Text whose content is a translation looked up by ID and group, optionally passed through
 * string.Format. Each setter stores its values and calls RefreshText right away. Awake refreshes
 * once, so the serialized ID and group show from the start.
 */
using Assets.Scripts.Engine.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    public class LocalisedText : Text
    {
        [SerializeField]
        [HideInInspector]
        private string localisedTextID = string.Empty;
        [HideInInspector]
        [SerializeField]
        private string localisationGroup = string.Empty;

        private object[] formatValues;

        public string LocalisedTextID
        {
            get { return localisedTextID; }
        }

        public string LocalisationGroup
        {
            get { return localisationGroup; }
        }
        public void SetLocalisedTextID(string localisedTextID, params object[] formatValues)
        {
            this.localisedTextID = localisedTextID;
            // Calling with no format values stores an empty array, which RefreshText treats as no
            // formatting.
            this.formatValues = formatValues;
            RefreshText();
        }

        public void SetLocalisationGroup(string localisationGroup)
        {
            // Format values set earlier are kept and applied to the new group's translation.
            this.localisationGroup = localisationGroup;
            RefreshText();
        }

        public void SetLocalisedTextIDAndGroup(string localisedTextID, string localisationGroup, params object[] formatValues)
        {
            this.localisationGroup = localisationGroup;
            this.localisedTextID = localisedTextID;
            this.formatValues = formatValues;

            RefreshText();
        }

        public void SetFormatValues(params object[] formatValues)
        {
            this.formatValues = formatValues;
            RefreshText();
        }

		public void Update()
		{
		}

		protected override void Awake() {
            base.Awake();
            RefreshText();
        }

        public void RefreshText()
        {
            var stringToSet = Localisation.Get.GetTranslation(localisedTextID, localisationGroup);
            if (formatValues != null && formatValues.Length > 0)
            {
                // string.Format throws a FormatException if the translation refers to an index
                // beyond the supplied values.
                stringToSet = string.Format(stringToSet, formatValues);
            }

            text = stringToSet;
        }
    }
}
