/*
 * Holds the data for a generic popup: a title, content text and a list of buttons, each with its
 * text, colour and an optional click action.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.UI.Controller
{
    public class GenericPopupInitArgs
    {
        public class Option
        {
            public Option(string text, UnityEngine.Color colour, UnityEngine.Events.UnityAction action = null)
            {
                Text = text;
                Colour = colour;
                Action = action; 
            }

            public string Text { get; set; }
            public UnityEngine.Color Colour { get; set; }
            public UnityEngine.Events.UnityAction Action { get; set; }

        }

        public GenericPopupInitArgs(string title, string content, params Option[] options)
        {
            Title = title;
            Content = content;
            // Copies the params array into a new list; calling with no options gives an empty
            // list.
            Options = options.ToList();
        }

        public string Title { get; set; }
        public string Content { get; set; }
        public List<Option> Options { get; set; }
    }
}
