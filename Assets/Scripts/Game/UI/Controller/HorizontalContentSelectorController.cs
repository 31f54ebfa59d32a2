/*
 * Lays out a set of content definitions as paged tiles in a horizontally snapping scroll view.
 * Initialisation takes a HorizontalContentSelectorArgs holding the content and callbacks, then
 * loads and instantiates the canvas and wires close, optional back and page-change handling. Each
 * activation rebuilds every page from that same content. Tiles are filled from the user's
 * inventory and notification data, then handed to the caller's callback so it can adjust them.
 * SetContentType should be called before activation, since its value prefixes each tile's numbered
 * label.
 */
using System;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.UI.Controller.HorizontalContentSelector;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Content, OnContentItemCreated and OnCloseClicked are used without null checks; OnBackClicked
    /// may be null, which leaves the back button in its prefab state.
    /// </summary>
    public class HorizontalContentSelectorArgs
    {
        public Action<AbstractContentItemDefinition, HorizontalContentPageItem> OnContentItemCreated;
        public AbstractContentItemDefinition[] Content;
        public Action OnBackClicked;
        public Action OnCloseClicked;
    }

    public class HorizontalContentSelectorController : AbstractCanvasController
    {
        public const int MAX_ITEMS_PER_PAGE = 6;

        private HorizontalContentSelectorCanvasElements elements;
        private readonly NotificationData notificationData;
        private readonly Inventory inventory;
        private readonly RankData rankData;

        private AbstractContentItemDefinition[] content;
        private Action<AbstractContentItemDefinition, HorizontalContentPageItem> onContentItemCreated;
        private Action onBackClicked;
        private Action onCloseClicked;
        private string contentTypeViewName;

        /// <summary>
        /// Running tile number used in labels; reset at each activation so numbering restarts at 1
        /// and continues across pages.
        /// </summary>
        private int contentItemCounter;
        
        public HorizontalContentSelectorController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent )
        {
            inventory = gameManager.User.Inventory;
            notificationData = gameManager.Profile.NotificationData;
        }
        
        public override TaskChain GetInitialisationTasks( object initData = null )
        {
            TaskChain initialisation = base.GetInitialisationTasks( initData );

            initialisation.Add( CreateLoadAssetsTask( UICanvasNames.HorizontalContentSelectorCanvas ), true );
            
            // The content and callbacks are captured here, before the queued SetupUI runs, and are
            // reused by every later activation.
            HorizontalContentSelectorArgs args = (HorizontalContentSelectorArgs)initData;

            content = args.Content;
            onContentItemCreated = args.OnContentItemCreated;
            onCloseClicked = args.OnCloseClicked;
            onBackClicked = args.OnBackClicked;

            initialisation.AddFunctionCallTask( SetupUI );
            
            return initialisation;
        }

        public override TaskChain GetActivationTasks( object activationData = null )
        {
            TaskChain activation = base.GetActivationTasks( activationData );

            activation.AddFunctionCallTask( () => ActivateUI( content ) );
            
            return activation;
        }

        private void SetupUI()
        {
            InstantiateRootElement( UICanvasNames.HorizontalContentSelectorCanvas, false );

            elements = RootTransform.GetComponent<HorizontalContentSelectorCanvasElements>();

            // Keeps the page counter in step with page changes started by the snapper, not only
            // with the next and previous buttons.
            elements.ScrollRectSnapper.OnPageChangeStarted += UpdatePageSelector;

            elements.CloseButton.onClick.AddListener( delegate
            {
                onCloseClicked.Invoke();
            } );

            if( onBackClicked != null )
            {
                elements.BackButton.gameObject.SetActive( true );
                elements.BackButton.onClick.AddListener( delegate
                {
                    onBackClicked.Invoke();
                } );
            }
        }

        private void ActivateUI( AbstractContentItemDefinition[] content )
        {
            // Tiles and pages from an earlier activation are destroyed first so the rebuild does
            // not duplicate them.
            elements.LayoutGroup.transform.DestroyChildren();

            contentItemCounter = 0;

            AddButtonListener( RootTransform, "NextPageButton", OnNextPage );
            AddButtonListener( RootTransform, "PreviousPageButton", OnPreviousPage );
            
            // Pages round up: 14 items give ceil(14 / 6) = 3 pages holding 6, 6 and 2. With no
            // content there are no pages.
            int totalPages = Mathf.CeilToInt(content.Length / (float) MAX_ITEMS_PER_PAGE);
            int contentCounter = 0;
            GridLayoutGroup[] contentPages = new GridLayoutGroup[totalPages];
            
            // The snapper must know the page count before its snap points are built.
            elements.ScrollRectSnapper.screens = totalPages;
            elements.ScrollRectSnapper.SetupSnapPoints();
			
            for(int i = 0; i < contentPages.Length; i++)
            {
                int maxPageContent = content.Length - contentCounter;
                // What is left to place, capped at one page: on the third of those pages 14 - 12 =
                // 2.
                maxPageContent = Mathf.Clamp( maxPageContent, 0, MAX_ITEMS_PER_PAGE );
                AbstractContentItemDefinition[] pageItemArray = new AbstractContentItemDefinition[maxPageContent];
                
                for( int j = 0; j < maxPageContent; j++ )
                {
                    pageItemArray[j] = content[contentCounter];
                    contentCounter++;
                }
                
                contentPages[i] = CreatePage();
                
                foreach( AbstractContentItemDefinition itemDef in pageItemArray )
                {
                    var item = CreatePageItem( itemDef );
                    contentPages[i].AddChildElement( item.transform );
                    // Parenting can carry over a scale from the world transform, so the scale is
                    // reset to one after the item joins the page.
                    item.transform.localScale = Vector3.one;
                    // Called after the tile is parented and given its default state, so the
                    // callback's changes win.
                    onContentItemCreated.Invoke( itemDef, item );
                }
            }
            UpdatePageSelector();
        }

        public GridLayoutGroup CreatePage()
        {
            GameObject contentPage = UnityEngine.Object.Instantiate( elements.ContentPagePrefab ) as GameObject;
            contentPage.transform.SetParent(elements.LayoutGroup.transform);
            contentPage.transform.localScale = Vector3.one;
            // The grid that holds the tiles is a child named ContentContainer inside the page
            // prefab.
            return contentPage.GetComponentNamed<GridLayoutGroup>("ContentContainer");
        }

        public HorizontalContentPageItem CreatePageItem( AbstractContentItemDefinition definition )
        {
            contentItemCounter++;
            HorizontalContentPageItem contentPageItem = UnityEngine.Object.Instantiate( elements.ContentPageOptionPrefab );
            bool isNew = ( this.notificationData.Get( definition.ID ) != null );
            // Owned items are available. Unowned items of content type "Bpm" are shown locked with
            // their required rank, and any other unowned item is unavailable. Labels join the type
            // name and running number, e.g. type "Level" and the third tile give "Level 3"; with
            // no type set the label starts with a space.
            if( inventory.GetItemByID( definition.ID ) != null )
            {
                contentPageItem.SetAvailable( contentTypeViewName + " " + contentItemCounter,
                                              definition.Name.Value,
                                              isNew );
            }
            else if( definition.ContentType == "Bpm" )
            {
                contentPageItem.SetLocked( contentTypeViewName + " " + contentItemCounter,
                                           definition.RequiredRank );
            }
            else
            {
                contentPageItem.SetUnavailable();
            }
            return contentPageItem;
        }

        public void SetTitle( string title )
        {
            elements.TitleText.text = title;
        }

        public void SetContentType( string type )
        {
            contentTypeViewName = type;
        }

        private void UpdatePageSelector()
        {
            // CurrentPage is zero-based, so page index 0 of 3 shows as 1 and 3.
            elements.PageNumbers.SetFormatValues( elements.ScrollRectSnapper.CurrentPage + 1, elements.ScrollRectSnapper.screens );
        }

        public void OnNextPage()
        {
            elements.ScrollRectSnapper.NextHorizontalPage();
            // The counter is refreshed here as well as from the snapper's page-change event.
            UpdatePageSelector();
        }

        public void OnPreviousPage()
        {
            elements.ScrollRectSnapper.PreviousHorizontalPage();
            UpdatePageSelector();
        }
    }
}
