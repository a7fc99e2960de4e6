/*
 * Drives a plant book that opens from a closed desk item into two-page spreads: an intro page and
 * a contents list first, then one page per plant the player owns. currentPageNo is 0 while closed,
 * and spread N has its left page at index (N-1)*2. The first totalContentsPages indices are
 * contents, and the rest index into the player's owned pages. Clicks, buttons and the gamepad
 * d-pad change the page number. AnimatePageTurn or AnimateOpenClose then builds textures for the
 * outgoing and incoming spreads and hands them to the page or book animation. When an animation
 * reports completion, UpdatePageDisplay shows the static spread. Contents pages are live UI, so
 * SnapshotContents renders them to textures, which are cached for the next animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NormeRio.Localization;

public class PlantBook : MonoBehaviour
{
    public PageTextureCreator pageTextureCreator;
    public Camera contentsCamera;
    public RenderTexture contentsPageRT;
    public Material contentsPageLitMaterial, contentsPageUnlitMaterial;

    public Button btn_Close, btn_Contents;
    public GameObject openBook;
    public GameObject closedBook;
    public BookAnim bookAnim;
    public PageAnim pageAnim;

    public AllPlantData allPlantData;

    public Image bookPageLeft;
    public Image bookPageRight;

    public ContentsPage contentsLeft, contentsRight;
    /// <summary>
    /// Snapshots of the contents spread on display. They serve as the outgoing textures when
    /// leaving or closing on contents pages, and this class creates and destroys them.
    /// </summary>
    public Texture cachedContents1, cachedContents2;

    public GameObject turnRightButton, turnLeftButton;
    public GameObject turnRightButton_Gamepad, turnLeftButton_Gamepad;

    DeskItem deskItem;

    /// <summary>
    /// Spread the book was closed on, used to reopen at the same place; 0 means reopen at spread 1.
    /// </summary>
    int closedOnPageNo = 0;
    int currentPageNo = 0;
    /// <summary>
    /// Whether the spread on display is contents. If so, the outgoing textures come from the cached
    /// snapshots rather than the page sprites.
    /// </summary>
    bool onContentsPages = false;

    /// <summary>
    /// Number of page slots before plant pages: the list pages plus the intro page, rounded up to
    /// an even count so plant pages start on a left page. Example: 10 owned plants at 4 per page
    /// need 3 list pages, an odd count, so 3 + 1 = 4. With 8 owned, 2 list pages give 2 + 2 = 4.
    /// </summary>
    int totalContentsPages
    {
        get
        {
            int totalPagesPlusContents = Mathf.CeilToInt((float)PlayerData.instance.bookPagesOwned.Count / (float)contentsLeft.plantsPerPage);
            if (totalPagesPlusContents % 2 == 0)
                totalPagesPlusContents += 2;
            else
                totalPagesPlusContents += 1;

            return totalPagesPlusContents;
        }
    }

    private void Awake()
    {
        // Owned book pages are reordered against allPlantData before anything indexes into them.
        PlayerData.instance.ReorderBookPages(allPlantData);

        UpdatePageDisplay();

        // The animation objects stay inactive until an animation is started.
        bookAnim.gameObject.SetActive(false);
        pageAnim.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Each subscription here is removed in OnDisable, so re-enabling the book doesn't add
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        deskItem = GetComponent<DeskItem>();
        deskItem.onClickedCallback += OnClicked;
        bookAnim.onAnimComplete += OnAnimationComplete;
        pageAnim.onAnimComplete += OnPageAnimationComplete;
        btn_Close.onClick.AddListener(OnClickClose);
        btn_Contents.onClick.AddListener(OnClickContents);
    }

    void OnDisable()
    {
        deskItem.onClickedCallback -= OnClicked;
        bookAnim.onAnimComplete -= OnAnimationComplete;
        pageAnim.onAnimComplete -= OnPageAnimationComplete;
        btn_Close.onClick.RemoveListener(OnClickClose);
        btn_Contents.onClick.RemoveListener(OnClickContents);
    }

    void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// The contents button jumps to spread 1, turning backward or forward depending on the current
    /// spread.
    /// </summary>
    void OnClickContents()
    {
        GoToPage(1);
    }

    void Update()
    {
        // The d-pad turns pages only while the book is open and the settings screen is off.
        if(!GlobalReferences.settingsAreEnabled && currentPageNo != 0 && UnityEngine.InputSystem.Gamepad.current != null)
        {
            if (UnityEngine.InputSystem.Gamepad.current.dpad.left.wasPressedThisFrame)
            {
                DecrementPageNo();
            }
            else if (UnityEngine.InputSystem.Gamepad.current.dpad.right.wasPressedThisFrame)
            {
                IncrementPageNo();
            }
        }
    }

    void OnClicked(GameObject objectClicked)
    {
        // Clicks on or inside the close and contents buttons are left to those buttons' onClick
        // listeners.
        if (objectClicked == btn_Close || objectClicked == btn_Contents || objectClicked.transform.IsChildOf(btn_Close.transform) || objectClicked.transform.IsChildOf(btn_Contents.transform))
            return;

        // A click on the closed book opens it at the spread it was closed on, or at spread 1 the
        // first time.
        if (currentPageNo == 0)
        {
            if (closedOnPageNo > 0)
            {
                currentPageNo = closedOnPageNo;
            }
            else
            {
                currentPageNo = 1;
            }

            AnimateOpenClose(0);
            return;
        }

        // Other clicks on an open book act only on the turn buttons.
        if (objectClicked == turnRightButton || objectClicked == turnRightButton_Gamepad) IncrementPageNo();
        else
        if (objectClicked == turnLeftButton || objectClicked == turnLeftButton_Gamepad) DecrementPageNo();
    }

    /// <summary>
    /// Closing a book that is already closed only records 0 as the spread to reopen. The close
    /// animation runs only when a spread was shown.
    /// </summary>
    public void Close()
    {
        Debug.Log("Close plant book");
        closedOnPageNo = currentPageNo;
        bool animateClose = currentPageNo != 0;
        currentPageNo = 0;
        if (animateClose)
            AnimateOpenClose(closedOnPageNo);
    }

    void DecrementPageNo()
    {
        // Going back from spread 1 closes the book, passing 1 so the close animation shows that
        // spread.
        currentPageNo--;
        if (currentPageNo == 0)
        {
            AnimateOpenClose(1);
            return;
        }
        AnimatePageTurn(back: true);
    }
    void IncrementPageNo()
    {
        // Left index of the next spread minus the contents slots, which is its position in the
        // owned pages. Example: on spread 3 with 4 contents slots, 3 * 2 - 4 = 2, the owned page
        // shown on the left of spread 4.
        int leftPageIndex = currentPageNo * 2;
        leftPageIndex -= totalContentsPages;
        // With no owned plant there, past the contents, moving forward closes the book.
        if (PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex) == Constants.k_iInvalidIndex && leftPageIndex >= 0)
        {
            //No more left page (but right page will be empty still)
            Close();
            return;
        }

        // From the closed state the next spread is 1, and it is reached with the open animation
        // instead of a page turn.
        bool animateOpenBook = currentPageNo == 0;
        currentPageNo++;
        if (animateOpenBook)
        {
            AnimateOpenClose(0);
            return;
        }
        AnimatePageTurn();
    }

    void AnimatePageTurn(bool back = false)
    {
        // The static pages, turn buttons and live contents are hidden, so only the page animation
        // shows during the turn.
        bookPageLeft.gameObject.SetActive(false);
        bookPageRight.gameObject.SetActive(false);
        turnRightButton.SetActive(false);
        turnLeftButton.SetActive(false);
        pageAnim.gameObject.SetActive(true);
        contentsLeft.gameObject.SetActive(false);
        contentsRight.gameObject.SetActive(false);

        int leftPageIndex = (currentPageNo - 1) * 2;
        bool usingContentsPages = false;
        Debug.Log("Page turn, leftPageIndex " + leftPageIndex + ", totalContentsPages "+ totalContentsPages);
        // The incoming spread is a contents spread, so the contents pages are refilled for the new
        // page number before being snapshotted.
        if (leftPageIndex < totalContentsPages)
        {
            usingContentsPages = true;
            UpdateContents();
        }
        // From here, leftPageIndex is a position in the owned pages.
        leftPageIndex -= totalContentsPages;

        if (back)
        {
            Texture pageTextureLeft;
            Texture pageTextureRight;
            Texture currentPageTextureLeft;
            Texture currentPageTextureRight;

            //Get textures for current page
            if (onContentsPages)
            {
                currentPageTextureLeft = cachedContents1;
                currentPageTextureRight = cachedContents2;
            }
            else
            {
                currentPageTextureLeft = bookPageLeft.sprite.texture;
                currentPageTextureRight = bookPageRight.sprite.texture;
            }

            // Spread 1 has the intro text on its left page instead of a list.
            if (usingContentsPages)
            {
                if (currentPageNo == 1)
                    pageTextureLeft = pageTextureCreator.GetSimplePageTextureLeft(LocalizationService.GetPhraseTranslation("book_intro_heading"), LocalizationService.GetPhraseTranslation("book_intro"));
                else
                    pageTextureLeft = SnapshotContents(contentsLeft);
                pageTextureRight = SnapshotContents(contentsRight);

                // Snapshots are cached so a later turn or close can show this spread without
                // capturing it again. The ones they replace are freed once this turn is over.
                Destroy(cachedContents1, pageAnim.duration);
                Destroy(cachedContents2, pageAnim.duration);
                cachedContents1 = pageTextureLeft;
                cachedContents2 = pageTextureRight;
            }
            else
            {
                // Owned page positions are turned into plant IDs, then into rendered textures for
                // the two sides.
                int leftPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex);
                int rightPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex + 1);
            
                pageTextureLeft = pageTextureCreator.GetPageTextureLeft(allPlantData.GetPlantByID(leftPlantIndex));
                pageTextureRight = pageTextureCreator.GetPageTextureRight(allPlantData.GetPlantByID(rightPlantIndex));
            }

            // A backward turn takes the incoming spread first and the outgoing spread second.
            pageAnim.Back(pageTextureLeft, pageTextureRight, currentPageTextureLeft, currentPageTextureRight);
        }
        else
        {
            Texture currentPageTextureLeft;
            Texture currentPageTextureRight;

            if (onContentsPages)
            {
                currentPageTextureLeft = cachedContents1;
                currentPageTextureRight = cachedContents2;
            }
            else
            {
                currentPageTextureLeft = bookPageLeft.sprite.texture;
                currentPageTextureRight = bookPageRight.sprite.texture;
            }

            Texture newPageTextureLeft;
            Texture newPageTextureRight;
            if (usingContentsPages)
            {
                newPageTextureLeft = SnapshotContents(contentsLeft);
                newPageTextureRight = SnapshotContents(contentsRight);
                Destroy(cachedContents1, pageAnim.duration);
                Destroy(cachedContents2, pageAnim.duration);
                cachedContents1 = newPageTextureLeft;
                cachedContents2 = newPageTextureRight;
            }
            else
            {
                int leftPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex);
                int rightPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex + 1);
            
                newPageTextureLeft = pageTextureCreator.GetPageTextureLeft(allPlantData.GetPlantByID(leftPlantIndex));
                newPageTextureRight = pageTextureCreator.GetPageTextureRight(allPlantData.GetPlantByID(rightPlantIndex));
            }

            // A forward turn takes the outgoing spread first and the incoming spread second.
            pageAnim.Forward(currentPageTextureLeft, currentPageTextureRight, newPageTextureLeft, newPageTextureRight);
        }
        // This is recorded only after the textures are built, because the branches above need to
        // know what was on display before the turn.
        onContentsPages = usingContentsPages;
    }

    void AnimateOpenClose(int prevPageNo)
    {
        openBook.SetActive(false);
        closedBook.SetActive(false);
        bookAnim.gameObject.SetActive(true);
        contentsLeft.gameObject.SetActive(false);
        contentsRight.gameObject.SetActive(false);

        // Closing: the outgoing spread is the one passed in. It is recorded for reopening and
        // drawn from the cached snapshots if it was a contents spread.
        if (currentPageNo == 0)
        {
            closedOnPageNo = prevPageNo;

            int leftPageIndex = (prevPageNo - 1) * 2;
            leftPageIndex -= totalContentsPages;
            Texture pageTextureLeft;
            Texture pageTextureRight;

            if (onContentsPages)
            {
                pageTextureLeft = cachedContents1;
                pageTextureRight = cachedContents2;
            }
            else
            {
                int leftPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex);
                int rightPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex + 1);
            
                pageTextureLeft = pageTextureCreator.GetPageTextureLeft(allPlantData.GetPlantByID(leftPlantIndex));
                pageTextureRight = pageTextureCreator.GetPageTextureRight(allPlantData.GetPlantByID(rightPlantIndex));
            }

            bookAnim.Close(pageTextureLeft, pageTextureRight);
            return;
        }

        // Opening builds the spread for currentPageNo the same way a page turn does. The replaced
        // snapshots are freed after the book animation's duration.
        int leftPageIndex2 = (currentPageNo - 1) * 2;
        bool usingContentsPages = false;
        if (leftPageIndex2 < totalContentsPages)
        {
            usingContentsPages = true;
            UpdateContents();
        }
        leftPageIndex2 -= totalContentsPages;

        Texture pageTextureLeft2;
        Texture pageTextureRight2;
        if (usingContentsPages)
        {
            if (currentPageNo == 1)
                pageTextureLeft2 = pageTextureCreator.GetSimplePageTextureLeft(LocalizationService.GetPhraseTranslation("book_intro_heading"), LocalizationService.GetPhraseTranslation("book_intro"));
            else
                pageTextureLeft2 = SnapshotContents(contentsLeft);
            pageTextureRight2 = SnapshotContents(contentsRight);

            Destroy(cachedContents1, bookAnim.duration);
            Destroy(cachedContents2, bookAnim.duration);
            cachedContents1 = pageTextureLeft2;
            cachedContents2 = pageTextureRight2;
        }
        else
        {
            int leftPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex2);
            int rightPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex2 + 1);
            
            pageTextureLeft2 = pageTextureCreator.GetPageTextureLeft(allPlantData.GetPlantByID(leftPlantIndex));
            pageTextureRight2 = pageTextureCreator.GetPageTextureRight(allPlantData.GetPlantByID(rightPlantIndex));
        }

        bookAnim.Open(pageTextureLeft2, pageTextureRight2);
        onContentsPages = usingContentsPages;
    }

    /// <summary>
    /// End of an open or close: shows the static book and hides the animation object.
    /// </summary>
    void OnAnimationComplete()
    {
        UpdatePageDisplay();
        bookAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// End of a page turn: re-shows the page images that were hidden when the turn started.
    /// </summary>
    void OnPageAnimationComplete()
    {
        bookPageLeft.gameObject.SetActive(true);
        bookPageRight.gameObject.SetActive(true);
        UpdatePageDisplay();
        pageAnim.gameObject.SetActive(false);
    }

    public void OnGotNewPage()
    {
        UpdatePageDisplay();
    }

    /// <summary>
    /// Refreshes only while the book is in the active hierarchy, rebuilding both the shown spread
    /// and the contents list.
    /// </summary>
    public void OnPlantIdentified()
    {
        if (gameObject.activeInHierarchy)
        {
            UpdatePageDisplay();
            UpdateContents();
        }
    }

    /// <summary>
    /// Refills the live contents pages for the current spread from the owned pages list. Spread 1
    /// uses only its right page, and each later spread starts where the previous right page ended.
    /// Example: at 5 plants per page, spread 1 starts at 0, spread 2 at 1 * 10 - 5 = 5, and spread
    /// 3 at 2 * 10 - 5 = 15. Entries go to the left page until it reports full, then to the right,
    /// stopping when the right is full or the list ends.
    /// </summary>
    void UpdateContents()
    {
        // A closed book has no spread to fill.
        if (currentPageNo <= 0)
            return;

        contentsLeft.RemoveAll();
        contentsRight.RemoveAll();

        int plantIndex = (currentPageNo - 1) * (contentsLeft.plantsPerPage + contentsRight.plantsPerPage);
        if (currentPageNo > 1)
            plantIndex -= contentsRight.plantsPerPage;

        for (int i = plantIndex; i < PlayerData.instance.bookPagesOwned.Count; i++)
        {
            if (currentPageNo != 1 && !contentsLeft.isFull)
            {
                contentsLeft.AddPlant(this, allPlantData.GetPlantByID(PlayerData.instance.bookPagesOwned[i]));
                continue;
            }

            if (!contentsRight.isFull)
                contentsRight.AddPlant(this, allPlantData.GetPlantByID(PlayerData.instance.bookPagesOwned[i]));
            else
                break;
        }
    }

    Texture SnapshotContents(ContentsPage contents)
    {
        // Active states, book scale and contents position are saved here so they can be restored
        // after the capture.
        bool startActiveContents = contents.gameObject.activeInHierarchy;
        bool startActiveBook = openBook.activeInHierarchy;

        openBook.SetActive(true);
        contents.gameObject.SetActive(true);

        // The page is rendered with the unlit material for the capture and switched back to the
        // lit one afterward.
        contents.UpdateMaterials(contentsPageUnlitMaterial);

        Vector3 bookScale = transform.localScale;
        Vector3 contentsPos = contents.transform.localPosition;

        // Scale one and a world-origin position put the page in a fixed place for contentsCamera,
        // whose x and y are then matched to it.
        transform.localScale = Vector3.one;
        contents.transform.position = Vector3.zero;
        Vector3 camPos = contentsCamera.transform.position;
        camPos.x = contents.transform.position.x;
        camPos.y = contents.transform.position.y;
        contentsCamera.transform.position = camPos;

        contentsCamera.Render();

        // ReadPixels reads from the active render texture, so contentsPageRT is made active first
        // and reset to null afterward; Apply uploads the pixels. Each call creates a new
        // Texture2D.
        Texture2D pageImage = new Texture2D(contentsPageRT.width, contentsPageRT.height);
        RenderTexture.active = contentsPageRT;
        pageImage.ReadPixels(new Rect(0, 0, contentsPageRT.width, contentsPageRT.height), 0, 0);
        pageImage.Apply();
        RenderTexture.active = null;

        transform.localScale = bookScale;
        contents.transform.localPosition = contentsPos;

        contents.UpdateMaterials(contentsPageLitMaterial);

        contents.gameObject.SetActive(startActiveContents);
        openBook.SetActive(startActiveBook);

        return pageImage;
    }

    public void GoToPlantPage(PlantData plantData)
    {
        // Converts an owned page position into the spread that shows it. Example: position 3 with
        // 4 contents slots gives floor(7 * 0.5) + 1 = 4. Spread 4's left index is 6 - 4 = 2, so
        // that plant sits on the right page.
        int pageNo = Mathf.FloorToInt((PlayerData.instance.GetPageIndex(plantData) + totalContentsPages)*0.5f)+1;
        GoToPage(pageNo);
    }

    public void GoToPage(int pageNo)
    {
        // Asking for the spread already shown does nothing; otherwise the turn direction comes
        // from comparing page numbers.
        if (currentPageNo == pageNo)
            return;

        bool back = currentPageNo > pageNo;

        currentPageNo = pageNo;

        AnimatePageTurn(back:back);
    }

    void UpdatePageDisplay()
    {
        // The turn buttons are re-enabled here after a page turn hid them.
        turnRightButton.SetActive(true);
        turnLeftButton.SetActive(true);

        if (currentPageNo == 0)
        {
            closedBook.SetActive(true);
            openBook.SetActive(false);
            return;
        }

        closedBook.SetActive(false);
        openBook.SetActive(true);

        int leftPageIndex = (currentPageNo - 1) * 2;

        // Contents spread: spread 1 puts the intro on the left image, and later spreads show the
        // live contents UI instead of sprites.
        if (leftPageIndex < totalContentsPages)
        {
            if(currentPageNo == 1)
                bookPageLeft.sprite = pageTextureCreator.GetSimplePageSpriteLeft(LocalizationService.GetPhraseTranslation("book_intro_heading"), LocalizationService.GetPhraseTranslation("book_intro"));
            else
                contentsLeft.gameObject.SetActive(true);

            if (leftPageIndex + 1 < totalContentsPages)
                contentsRight.gameObject.SetActive(true);

            return;
        }

        leftPageIndex -= totalContentsPages;

        // Plant spread: each side's sprite comes from the plant ID at that owned page position.
        int leftPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex);
        int rightPlantIndex = PlayerData.instance.GetOwnedBookPagePlantIndexAt(leftPageIndex + 1);

        bookPageLeft.sprite = pageTextureCreator.GetPageSpriteLeft(allPlantData.GetPlantByID(leftPlantIndex));
        bookPageRight.sprite = pageTextureCreator.GetPageSpriteRight(allPlantData.GetPlantByID(rightPlantIndex));
    }
}
