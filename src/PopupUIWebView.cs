/*
 * Keeps a web view hidden until its page reports loaded, and sizes it to this RectTransform once
 * the parent popup has shown. OnEnable hides the view and subscribes to the popup's show and close
 * events and to the load event; OnDisable removes the same handlers. PopupDidShow sets the
 * margins, CallOnLoaded reveals the view, and PopupWillClose hides it again.
 */
using CalviNor;
using UnityEngine;

public class PopupUIWebView : UIWebView
{
    public static PopupUIWebView Instance;

    [SerializeField]
    private SimplePopup parentPopup;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        webViewObject.SetVisibility(false);

        parentPopup.PopupDidShowEvent += PopupDidShow;
        parentPopup.PopupWillCloseEvent += PopupWillClose;

        CallOnLoadedEvent += CallOnLoaded;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        parentPopup.PopupDidShowEvent -= PopupDidShow;
        parentPopup.PopupWillCloseEvent -= PopupWillClose;

        CallOnLoadedEvent -= CallOnLoaded;
    }

    public void PopupDidShow()
    {
        Vector3[] worldCorners = new Vector3[4];
        (this.transform as RectTransform).GetWorldCorners(worldCorners);

        Vector2[] webViewCorners = new Vector2[4];
        for (int i = 0; i < worldCorners.Length; i++)
        {
            // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
            // bottom-right, and each one is converted to screen pixels here.
            webViewCorners[i] = RectTransformUtility.WorldToScreenPoint(Camera.main, worldCorners[i]);
        }

        // Turns the screen rect into left, top, right and bottom margins, with screen y growing
        // upward. For example, a rect from (100,50) to (700,550) on an 800x600 camera gives the
        // margins 100, 50, 100, 50.
        SetMargin((int)webViewCorners[0].x, (int)(Camera.main.pixelRect.height - webViewCorners[1].y), (int)(Camera.main.pixelRect.width -  webViewCorners[2].x), (int)webViewCorners[0].y);
    }

    public void PopupWillClose()
    {
        webViewObject.SetVisibility(false);
    }

    protected virtual void CallOnLoaded(string msg)
    {
        webViewObject.SetVisibility(true);
    }
}
