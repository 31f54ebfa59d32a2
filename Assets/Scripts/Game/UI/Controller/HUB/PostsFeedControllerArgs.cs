/*
 * Carries the scroll view a posts feed fills and three optional callbacks: one for when the posts
 * are wiped, one for each batch of new posts, and one for a failed download. Any callback not
 * supplied stays null, so code that invokes them has to allow for null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.Assets;

using Assets.Scripts.Game.UI.Elements;

using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;

using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.UI.Controller.HUB {
    public class PostsFeedControllerArgs {
        public ScrollRect scrollRect;

        public Action postsWiped;
        public Action<List<Prayer>> newPosts;
        public Action postDownloadFailed;
        
        public PostsFeedControllerArgs(ScrollRect scrollRect, Action postsWiped = null,
            Action<List<Prayer>> newPosts = null, Action postDownloadFailed = null) {

            this.scrollRect = scrollRect;

            this.postsWiped = postsWiped;
            this.newPosts = newPosts;
            this.postDownloadFailed = postDownloadFailed;
        }
    }
}
