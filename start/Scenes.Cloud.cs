// The cloud part of the Main scene: the resources screen (View_Resources with its tabs Resources_Mine,
// Resources_Global, ResourceDetail and the mailer with ChatController and Sub_Mailer), the composer, the message
// polling (MessangerService), the full-screen sentence (P_MessageDisplay), their row prefabs, and the push
// receivers on OneSignalManager. Objects another part already added are reused, never added twice.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PELVIREX;

public static partial class Scenes
{
    /// <summary>
    /// Views that ClFind locates are reused, but the tabs, row prefabs and buttons below are
    /// created new on each call, with their fields filled in before the buttons that use them are
    /// wired.
    /// </summary>
    static partial void BuildCloud()
    {
        // The core normally adds View_Resources hidden, so it is found here. A hidden one is added
        // only when none exists.
        var vr = ClFind<View_Resources>() ?? Add<View_Resources>("View_Resources", null, false);
        var rm = Add<Resources_Mine>("Resources_Mine", vr.transform, false);
        rm.resPrefab = ClResRow<UniversalResource>("UniversalResource").gameObject;
        var yn = ClResRow<UniversalYesNo>("UniversalYesNo");
        // The yes/no row is the prompt for a shared resource. Both buttons call methods on the row
        // itself.
        ClBtn(yn, "acceptBtn", yn.Accept); ClBtn(yn, "declineBtn", yn.Decline);
        rm.resourceToShareAccept = yn.gameObject;
        rm.friendsPanel = ClPart<RectTransform>(rm, "friendsPanel").gameObject;
        // The friends panel starts hidden. friendsBtn opens it and its own closeBtn calls
        // DisableFriends.
        rm.friendsPanel.SetActive(false);
        rm.contactContainer = ClPart<VerticalLayoutGroup>(rm.friendsPanel.transform, "contactContainer").transform;
        rm.friendsShareButton = ClBtn(rm.friendsPanel.transform, "shareBtn", rm.ShareResourceWithFriends).gameObject;
        ClBtn(rm.friendsPanel.transform, "closeBtn", rm.DisableFriends);
        var cu = ClContact("ContactUnit");
        // With name "", the Button goes on the row's own object, so a click anywhere on the row
        // calls OnClick. deleteBtn is a separate child.
        ClBtn(cu, "", cu.OnClick); ClBtn(cu, "deleteBtn", cu.DeleteContact);
        rm.contactPrefab = cu.gameObject;
        // Each list makes a "localScroll"/"localContainer" or "cloudScroll"/"cloudContainer" pair.
        // The returned grid content is the container the rows go into.
        rm.localContainer = ClList(rm, "local");
        rm.cloudContainer = ClList(rm, "cloud");
        rm.resourcesContainer = rm.transform;
        rm.searchIF = ClPart<InputField>(rm, "searchIF");
        // The typed text is dropped, and OnSearchChange is called with no argument on every edit.
        rm.searchIF.onValueChanged.AddListener(s => rm.OnSearchChange());
        ClBtn(rm, "addFriendBtn", rm.AddFriend);
        ClBtn(rm, "friendsBtn", () => rm.EnableFriends(false));
        ClBtn(rm, "displayTypeBtn", () => rm.ChangeDisplayType(false));

        var rg = Add<Resources_Global>("Resources_Global", vr.transform, false);
        rg.scrollrect = ClPart<ScrollRect>(rg, "scrollrect");
        rg.categoryContainer = ClPart<VerticalLayoutGroup>(rg.scrollrect, "categoryContainer").transform;
        // The one LayoutGroup listed is the VerticalLayoutGroup just added.
        // GetComponent<LayoutGroup> finds it because VerticalLayoutGroup derives from LayoutGroup.
        rg.layoutElements = new LayoutGroup[] { rg.categoryContainer.GetComponent<LayoutGroup>() };
        var cat = Prefab<ResourcesCategory>("ResourcesCategory");
        cat.title = ClPart<Text>(cat, "title");
        cat.container = ClPart<VerticalLayoutGroup>(ClPart<ScrollRectNested>(cat, "scroll"), "container").transform;
        cat.resourcePrefab = rm.resPrefab;
        rg.categoryPrefab = cat.gameObject;

        var rd = Add<ResourceDetail>("ResourceDetail", vr.transform, false);
        for (int i = 1; i <= 5; i++)
        {
            // Without this per-pass copy, every lambda would share the loop variable i and rate 6
            // when clicked after the loop. With the copy, star3 calls Rate(3).
            int grade = i;
            // Stars are appended in order, so stars[i - 1] is the image just added: star1 sits at
            // index 0.
            rd.stars.Add(ClPart<Image>(rd, "star" + i));
            ClBtn(rd.stars[i - 1], "", () => rd.Rate(grade));
        }
        ClBtn(rd, "getBtn", rd.GetResource); ClBtn(rd, "closeBtn", rd.Disable);

        var cc = Add<ChatController>("Mailer", vr.transform, false);
        // Sub_Mailer shares the ChatController's object, so the single "Mailer" object carries
        // both components.
        var mailer = cc.gameObject.AddComponent<Sub_Mailer>();
        vr.mine = rm; vr.global = rg; vr.mailer = cc; mailer.chat = cc;
        cc.sRect = ClPart<ScrollRect>(cc, "chatScroll");
        cc.container = ClPart<VerticalLayoutGroup>(cc.sRect, "chatContent").transform;
        ClScroll(cc.sRect, cc.container);
        // The size is set after ClScroll, giving the chat's virtual list the same 600 by 700
        // viewport that ClList uses.
        cc.sRect.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 700);
        var ce = ClRow<ChatUnitExpendable>("ChatUnitExpendable");
        // The expandable row stacks its children vertically on top of the 600 by 100 size that
        // ClRow gives it.
        ce.gameObject.AddComponent<VerticalLayoutGroup>();
        ce.mainPanel = ClPart<Image>(ce, "mainPanel").transform;
        ce.titleUI = ClPart<Text>(ce.mainPanel, "titleUI");
        ce.contentUI = ClPart<Text>(ce.mainPanel, "contentUI");
        ce.sentenceImage = ClPart<Image>(ClPart<ScrollRectNested>(ce.mainPanel, "sentence"), "sentenceImage");
        ce.deleteButton = ClBtn(ce, "deleteBtn", ce.Delete).gameObject;
        // The content text itself gets a Button, so clicking the message body calls OnClick.
        ClBtn(ce, "readBtn", ce.Read); ClBtn(ce, "responseBtn", ce.Response); ClBtn(ce.contentUI, "", ce.OnClick);
        cc.prefab = ce.gameObject;
        cc.fastResponseIF = ClPart<InputField>(cc, "fastResponseIF");
        ClBtn(cc, "sendBtn", cc.SendText); ClBtn(cc, "sendPecsBtn", cc.SendPecsSentence);
        ClBtn(cc, "nextBtn", cc.ShowNext); ClBtn(cc, "backBtn", cc.ShowBack); ClBtn(cc, "composeBtn", cc.OpenComposer);
        mailer.contactContainer = ClPart<VerticalLayoutGroup>(cc, "contacts").transform;
        // Unlike ContactUnit above, this contact prefab gets no click listeners here.
        mailer.contactPrefab = ClContact("MailerContact").gameObject;
        mailer.messageContainer = ClPart<VerticalLayoutGroup>(cc, "received").transform;
        var um = ClRow<UniversalMessage>("UniversalMessage");
        um.tFrom = ClPart<Text>(um, "tFrom"); um.tMessage = ClPart<Text>(um, "tMessage"); um.tDate = ClPart<Text>(um, "tDate");
        ClBtn(um, "", um.OnClick);
        mailer.messagePrefab = um.gameObject;
        var mc = Add<MailComposer>("MailComposer", vr.transform, false);
        // The composer and the chat hold references to each other.
        mc.chat = cc; cc.composer = mc;
        mc.textIF = ClPart<InputField>(mc, "textIF");
        ClBtn(mc, "sendBtn", mc.Send); ClBtn(mc, "closeBtn", mc.Disable);
        ClBtn(vr, "localTab", vr.EnableLocal); ClBtn(vr, "globalTab", vr.EnableGlobal); ClBtn(vr, "mailerTab", vr.EnableMailerImmidiately);

        var ms = ClFind<MessangerService>() ?? Add<MessangerService>("MessangerService");
        // The core already sets newMessageButton to a hidden canvas child, so a new one is made
        // only when the service was found without it.
        if (ms.newMessageButton == null) ms.newMessageButton = ClPart<RectTransform>(canvas, "newMessageButton").gameObject;
        ms.newMessageButton.SetActive(false);
        // The check keeps a second Button and listener off an object that already has one. With
        // name "", the Button goes on the notice object itself.
        if (ms.newMessageButton.GetComponent<Button>() == null) ClBtn(ms.newMessageButton.transform, "", ms.NewMessageAction);

        var md = ClFind<P_MessageDisplay>() ?? Add<P_MessageDisplay>("P_MessageDisplay", null, false);
        md.parentContainer = ClPart<GridLayoutGroup>(md, "parentContainer").transform;
        md.parentContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
        ClBtn(md, "closeBtn", md.Disable);
        // The button goes under the first View_Main found, so the sentence display opens from the
        // main view.
        ClBtn(ClFind<View_Main>(), "showSentenceBtn", md.Enable);

        var ee = ClFind<View_EditElement>() ?? Add<View_EditElement>("View_EditElement", null, false);
        // Falls back to the ListVerticalTextElement prefab held by StaticElements, the one the
        // core also gives UniversalElements.
        if (ee.listVerticalPrefab == null) ee.listVerticalPrefab = ClFind<StaticElements>().listVerticalPrefab;

        var os = ClFind<OneSignalManager>() ?? Add<OneSignalManager>("OneSignalManager");
        // Each call appends a receiver keyed by the enum member's name, e.g. "SharedResource".
        // SharedResource and NewFriend go to the own-resources tab, Message to the chat.
        ClReceiver(os, Config_CYRORIX.NotifyType.SharedResource, rm.NotificationReceivedSharedRes, rm.NotificationOpenedSharedRes);
        ClReceiver(os, Config_CYRORIX.NotifyType.NewFriend, rm.NotificationReceivedNewFriend, rm.NotificationOpenedNewFriend);
        ClReceiver(os, Config_CYRORIX.NotifyType.Message, cc.NotificationReceived, cc.NotificationOpened);
    }

    static T ClFind<T>() where T : Object
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is how views the core added
        // hidden are found. FirstOrDefault yields null when there are none, so the ?? callers add
        // one.
        return Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().FirstOrDefault();
    }

    /// <summary>A child object with component T (name "": the component goes on parent's own object).</summary>
    static T ClPart<T>(Component parent, string name = "") where T : Component
    {
        // A named part is always a new child, even if a child with that name already exists.
        var go = name == "" ? parent.gameObject : new GameObject(name, typeof(RectTransform));
        if (name != "") go.transform.SetParent(parent.transform, false);
        // An existing T is reused, so with name "" repeated calls on one object share components.
        // ClPart<RectTransform> on a new child returns the RectTransform it was created with.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Button ClBtn(Component parent, string name, UnityAction action)
    {
        var b = ClPart<Button>(parent, name);
        b.onClick.AddListener(action);
        return b;
    }

    /// <summary>A row prefab with component T and a size the virtual lists measure.</summary>
    static T ClRow<T>(string name) where T : Component
    {
        var c = Prefab<T>(name);
        // With 600 by 100 rows, a 700-high list viewport spans seven rows.
        c.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        return c;
    }

    static T ClResRow<T>(string name) where T : UniversalResource
    {
        var r = ClRow<T>(name);
        r.img = ClPart<Image>(r, "img"); r.cloud = ClPart<Image>(r, "cloud");
        r.txt = ClPart<Text>(r, "txt"); r.sizeText = ClPart<Text>(r, "sizeText");
        // listLayout and gridLayout are existing objects on the row. Each gets its own "list" or
        // "grid" child holding its imgParent, txtParent and txtSizeParent.
        foreach (var set in new[] { r.listLayout, r.gridLayout })
        {
            var p = ClPart<RectTransform>(r, set == r.listLayout ? "list" : "grid");
            set.imgParent = ClPart<RectTransform>(p, "imgParent"); set.txtParent = ClPart<RectTransform>(p, "txtParent"); set.txtSizeParent = ClPart<RectTransform>(p, "txtSizeParent");
        }
        // The row's own Button makes the whole row call OnClick.
        ClBtn(r, "", r.OnClick);
        return r;
    }

    static ContactUnit ClContact(string name)
    {
        var c = ClRow<ContactUnit>(name);
        ClPart<Image>(c);
        ClPart<Button>(c);
        c.title = ClPart<Text>(c, "title"); c.avatar = ClPart<Image>(c, "avatar");
        c.checkmark = ClPart<Image>(c, "checkmark");
        c.checkmark.gameObject.SetActive(false);
        return c;
    }

    /// <summary>A virtual list: a scroll view with InstancesCtrl over a grid content (returned).</summary>
    static Transform ClList(Component parent, string name)
    {
        var scroll = ClPart<ScrollRect>(parent, name + "Scroll");
        scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 700);
        var content = ClPart<GridLayoutGroup>(scroll, name + "Container").transform;
        ClScroll(scroll, content);
        return content;
    }

    /// <summary>Joins a scroll view, its content and the virtual list's InstancesCtrl.</summary>
    static void ClScroll(ScrollRect scroll, Transform content)
    {
        // InstancesCtrl goes on the scroll view's own object.
        var ctrl = ClPart<InstancesCtrl>(scroll);
        ctrl.content = content;
        // The cast holds because content always comes from ClPart, whose new children carry a
        // RectTransform.
        scroll.content = (RectTransform)content;
        // CheckHeight runs on every scroll position change.
        scroll.onValueChanged.AddListener(ctrl.CheckHeight);
    }

    static void ClReceiver(OneSignalManager os, Config_CYRORIX.NotifyType type, UnityAction<OSNotification> received, UnityAction<OSNotification> opened)
    {
        // Each receiver gets its own fresh events, so no listener is shared between notification
        // types.
        var r = new OneSignalManager.OSNType { type = type.ToString(), OnReceived = new OneSignalManager.OSNUnityEvent(), OnOpened = new OneSignalManager.OSNUnityEvent() };
        r.OnReceived.AddListener(received);
        r.OnOpened.AddListener(opened);
        os.receivers.Add(r);
    }
}
