/*
 * Builds, tracks and routes input to the game's top-level UI frames. Frame trees come from the
 * bundled PhoneUI XML asset: CreateUI and LoadUI walk the root's children, ParseXml turns each
 * element and its descendants into Frame objects, and the results go into m_lUIs hidden, with
 * Window frames placed at the front. Draw paints visible frames in list order on each GUI pass,
 * and the input handlers offer each event to visible frames in that same order, stopping at the
 * first frame that handles it. DisplayUI builds a frame on demand before showing it, and two name
 * tables drive bulk creation and deletion for battle and non-battle screens.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using STAR;
using STAR.Input;
using STAR.Util;
using UI;

public class UIManager : Singleton<UIManager>, IDragListener
{
    WWW www;

    /// <summary>
    /// Top-level UI names that ClearNonBattleUIs deletes; a name that was never created makes
    /// DeleteUI do nothing.
    /// </summary>
    string[] m_aNonBattleUI = new string[]
    {
        "InputWindow",
        "ConfirmWindow",
        "Waiting",
        "Loading",
        "Login",
        "Continue",
        "PvP",
        "PvPPrepare",
        "Setting",
        "Credits",
        "CreateCharacter",
        "ChooseLevel",
        "Lineup",
        "ExpShop",
        "MoneyShop",
    };
    /// <summary>
    /// Top-level UI names that CreateBattleUIs builds from the config and ClearBattleUIs deletes
    /// again.
    /// </summary>
    string[] m_aBattleUI = new string[]
    {
        "BattleEndLose",
        "BattleEndWin1",
        "BattleEndWin2",
        "CountDown",
        "BattlePause",
        "HelpWindow",
    };

    /// <summary>
    /// Cached result of ApplicationBasePath, filled by the first CreateUI or LoadUI call; empty
    /// means not yet filled. On web players the property itself is empty, so the value is re-read
    /// on every call.
    /// </summary>
    string m_strApplicationBasePath = string.Empty;
    /// <summary>
    /// get base application path
    /// </summary>
    public string ApplicationBasePath
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                return string.Empty;
            }
            else
            {
                return "file://" + Application.dataPath + "/";
            }
        }
    }

    /// <summary>
    /// create all ui
    /// </summary>
    public void CreateUI()
    {
        // The character camera is looked up and switched off only on the first full build; later
        // calls keep the stored reference.
        if (m_goCharacterCamera == null)
        {
            m_goCharacterCamera = GameObject.Find(@"_CharacterCamera");
            m_goCharacterCamera.active = false;
        }
        if (m_strApplicationBasePath == string.Empty)
        {
            m_strApplicationBasePath = ApplicationBasePath;
        }

        XmlDocument doc = new XmlDocument();
        // With no resolver, loading fetches no external DTDs or entities. The config is read from
        // the bytes of a bundled text asset held in memory.
        doc.XmlResolver = null;
        MemoryStream stream = new MemoryStream((Resources.Load("Config/PhoneUI") as TextAsset).bytes);
        doc.Load(stream);

        XmlElement rootElement = doc.DocumentElement;
        // Walks only the root's direct children; the cast assumes each of them is an element, and
        // nested elements are handled recursively by ParseXml.
        for (XmlElement childElement = (XmlElement)rootElement.FirstChild; childElement != null; childElement = (XmlElement)childElement.NextSibling)
        {
            // Only elements marked Create are built eagerly, and names already in m_lUIs are
            // skipped, so calling this again adds no duplicates.
            bool bIsCreate = ConfigReader.ConvertStringToBool(childElement.GetAttribute("Create"));
            if (bIsCreate == true)
            {
                if (IsUIExisted(childElement.GetAttribute("Name")))
                {
                    continue;
                }
                Frame frmChild = ParseXml(childElement);
                if (frmChild != null)
                {
                    // New top-level frames start hidden and are shown later through DisplayUI.
                    frmChild.Visible = false;
                    // Windows go to the front of the list, so Draw and every input handler reach
                    // them before any non-window frame.
                    if (frmChild is Window)
                    {
                        m_lUIs.Insert(0, frmChild);
                    }
                    else
                    {
                        m_lUIs.Add(frmChild);
                    }
                }
            }
        }
        stream.Close();
    }

    /// <summary>
    /// create specified ui
    /// </summary>
    /// <param name="strName"></param>
    public void CreateUI(string strName)
    {
        // Builds one named top-level UI on demand and ignores its Create attribute. Nothing is
        // added if the UI already exists or if no root child has that Name.
        if (IsUIExisted(strName))
        {
            return;
        }
        if (m_strApplicationBasePath == string.Empty)
        {
            m_strApplicationBasePath = ApplicationBasePath;
        }

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        MemoryStream stream = new MemoryStream((Resources.Load("Config/PhoneUI") as TextAsset).bytes);
        doc.Load(stream);

        XmlElement rootElement = doc.DocumentElement;
        for (XmlElement childElement = (XmlElement)rootElement.FirstChild; childElement != null; childElement = (XmlElement)childElement.NextSibling)
        {
            if (strName == childElement.GetAttribute("Name"))
            {
                Frame frmChild = ParseXml(childElement);
                if (frmChild != null)
                {
                    frmChild.Visible = false;
                    if (frmChild is Window)
                    {
                        m_lUIs.Insert(0, frmChild);
                    }
                    else
                    {
                        m_lUIs.Add(frmChild);
                    }
                }
                // Stops at the first element with the name even when ParseXml returns null for it,
                // so later elements with the same Name are never tried.
                break;
            }
        }
        stream.Close();
    }
    /// <summary>
    /// Creates the 3D login effect first, then passes the action to the UIBehaviour on _MainEntry,
    /// which builds the non-battle UI in a coroutine. If that object or component is missing, the
    /// method returns and the action is not passed on.
    /// </summary>
    public void CreateNonbattleUI(Action action)
    {
        CreateUIEffect();
        GameObject goEntry = GameObject.Find("_MainEntry");
        if (goEntry == null)
        {
            return;
        }

        UIBehaviour uib = goEntry.GetComponent<UIBehaviour>();
        if (uib == null)
        {
            return;
        }
        uib.CoroutineCreateNonbattleUI(action);
    }
    /// <summary>
    /// check whether strName ui has been created
    /// </summary>
    /// <param name="strName">ui name</param>
    /// <returns></returns>
    public bool IsUIExisted(string strName)
    {
        // Compares the names of top-level frames only, so a name used only by a child frame is not
        // found.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strName)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// load specified ui
    /// </summary>
    /// <param name="strName">ui name</param>
    public void LoadUI(string strName)
    {
        // This is the same check as IsUIExisted, written inline; the rest matches
        // CreateUI(string): the first element with this Name is built, hidden and added.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strName)
            {
                return;
            }
        }
        if (m_strApplicationBasePath == string.Empty)
        {
            m_strApplicationBasePath = ApplicationBasePath;
        }

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        MemoryStream stream = new MemoryStream((Resources.Load("Config/PhoneUI") as TextAsset).bytes);
        doc.Load(stream);

        XmlElement rootElement = doc.DocumentElement;
        for (XmlElement childElement = (XmlElement)rootElement.FirstChild; childElement != null; childElement = (XmlElement)childElement.NextSibling)
        {
            if (strName == childElement.GetAttribute("Name"))
            {
                Frame frmChild = ParseXml(childElement);
                if (frmChild != null)
                {
                    frmChild.Visible = false;
                    if (frmChild is Window)
                    {
                        m_lUIs.Insert(0, frmChild);
                    }
                    else
                    {
                        m_lUIs.Add(frmChild);
                    }
                }
                break;
            }
        }
        stream.Close();
    }
    /// <summary>
    /// Turns one element, and recursively all of its element children, into a Frame tree. Every
    /// attribute is read for every element whatever its type, and GetAttribute returns an empty
    /// string for a missing attribute, so any conversion below may receive empty input.
    /// </summary>
    private Frame ParseXml(XmlElement xmlElement)
    {
        Frame frmThis = null;

        string strName = xmlElement.GetAttribute("Name");
        // Anchor is lower-cased here, so the config may write it in any letter case.
        string strAnchor = xmlElement.GetAttribute("Anchor").ToLower();
        Vector2 v2LocalPosition = ConfigReader.ConvertStringToVector2(xmlElement.GetAttribute("Pos"));
        Vector2 v2Size = ConfigReader.ConvertStringToVector2(xmlElement.GetAttribute("Size"));
        string strFont = xmlElement.GetAttribute("Font");
        string strText = xmlElement.GetAttribute("Text");
        string[] strTexts = ConfigReader.ConvertStringToStringArray(xmlElement.GetAttribute("Texts"));
        RectOffset rectTextOffset = ConfigReader.ConvertStringToRectOffset(xmlElement.GetAttribute("TextOffset"));
        TextAnchor eTextAnchor = ConfigReader.ConvertStringToTextAnchor(xmlElement.GetAttribute("TextAnchor"));
        Color colorNormal = ConfigReader.ConvertStringToColor(xmlElement.GetAttribute("NormalColor"));
        Color colorHover = ConfigReader.ConvertStringToColor(xmlElement.GetAttribute("HoverColor"));
        Color colorActive = ConfigReader.ConvertStringToColor(xmlElement.GetAttribute("ActiveColor"));
        string strNormalImage = xmlElement.GetAttribute("NormalImage");
        string strHoverImage = xmlElement.GetAttribute("HoverImage");
        string strActiveImage = xmlElement.GetAttribute("ActiveImage");
        string strDisableImage = xmlElement.GetAttribute("DisableImage");
        string strSNormalImage = xmlElement.GetAttribute("SelectedNormalImage");
        string strSHoverImage = xmlElement.GetAttribute("SelectedHoverImage");
        string strSActiveImage = xmlElement.GetAttribute("SelectedActiveImage");
        string strAvatarImage = xmlElement.GetAttribute("AvatarImage");
        string strIconImage = xmlElement.GetAttribute("IconImage");
        string strThumbNormalImage = xmlElement.GetAttribute("ThumbNormalImage");
        string strThumbHoverImage = xmlElement.GetAttribute("ThumbHoverImage");
        string strThumbActiveImage = xmlElement.GetAttribute("ThumbActiveImage");
        string strUpButtonNormalImage = xmlElement.GetAttribute("UpButtonNormalImage");
        string strUpButtonHoverImage = xmlElement.GetAttribute("UpButtonHoverImage");
        string strUpButtonActiveImage = xmlElement.GetAttribute("UpButtonActiveImage");
        string strDownButtonNormalImage = xmlElement.GetAttribute("DownButtonNormalImage");
        string strDownButtonHoverImage = xmlElement.GetAttribute("DownButtonHoverImage");
        string strDownButtonActiveImage = xmlElement.GetAttribute("DownButtonActiveImage");
        string strThumbLeft = xmlElement.GetAttribute("ThumbLeft");
        string strThumbRight = xmlElement.GetAttribute("ThumbRight");
        Vector2 v2ProgressPositionOffset = ConfigReader.ConvertStringToVector2(xmlElement.GetAttribute("ProgressPositionOffset"));
        int iProgressLength = ConfigReader.ConvertStringToInt(xmlElement.GetAttribute("ProgressLength"));
        string strFrontImage = xmlElement.GetAttribute("FrontImage");
        string strProgressImage = xmlElement.GetAttribute("ProgressImage");
        string strInBackgroundImage = xmlElement.GetAttribute("InBackgroundImage");
        string strOutBackgroundImage = xmlElement.GetAttribute("OutBackgroundImage");
        string strEffect = xmlElement.GetAttribute("Effect");
        int iSelect = ConfigReader.ConvertStringToInt(xmlElement.GetAttribute("Select"));
        bool bDisplayWhenHover = ConfigReader.ConvertStringToBool(xmlElement.GetAttribute("DisplayWhenHover"));
        string strVisible = xmlElement.GetAttribute("Visible");
        MethodInfo methodEvent = ConfigReader.ConvertStringToMethod(xmlElement.GetAttribute("Event"));
        MethodInfo methodDoubleClickEvent = ConfigReader.ConvertStringToMethod(xmlElement.GetAttribute("DoubleClickEvent"));
        List<MethodInfo> methodDragEventList = ConfigReader.ConvertStringToMethods(xmlElement.GetAttribute("DragEvent"));
        string strThumbDirection = xmlElement.GetAttribute("Direction");
        string strSequenceAnimation = xmlElement.GetAttribute("Images");
        List<Texture2D> listSequenceImage = new List<Texture2D>();
        // Images holds resource paths separated by semicolons; a;b;c gives three loads in that
        // order. An empty attribute still splits into one empty entry, so the list always has at
        // least one item.
        string[] strImages = strSequenceAnimation.Split(';');
        for (int i = 0; i < strImages.Length; ++i)
        {
            listSequenceImage.Add(Resources.Load(strImages[i], typeof(Texture2D)) as Texture2D);
        }
        bool bInfinite = ConfigReader.ConvertStringToBool(xmlElement.GetAttribute("Infinite"));
        float fStartDelay = ConfigReader.ConvertStringToFloat(xmlElement.GetAttribute("StartDelay"));
        float fInterval = ConfigReader.ConvertStringToFloat(xmlElement.GetAttribute("Interval"));

        // All of these textures are loaded for every element, including textures the chosen frame
        // type never uses.
        Texture2D texNormalImage = Resources.Load(strNormalImage, typeof(Texture2D)) as Texture2D;
        Texture2D texHoverImage = Resources.Load(strHoverImage, typeof(Texture2D)) as Texture2D;
        Texture2D texActiveImage = Resources.Load(strActiveImage, typeof(Texture2D)) as Texture2D;
        Texture2D texDisableImage = Resources.Load(strDisableImage, typeof(Texture2D)) as Texture2D;
        Texture2D texSNormalImage = Resources.Load(strSNormalImage, typeof(Texture2D)) as Texture2D;
        Texture2D texSHoverImage = Resources.Load(strSHoverImage, typeof(Texture2D)) as Texture2D;
        Texture2D texSActiveImage = Resources.Load(strSActiveImage, typeof(Texture2D)) as Texture2D;
        RenderTexture texAvatarImage = Resources.Load(strAvatarImage, typeof(RenderTexture)) as RenderTexture;
        Texture2D texIconImage = Resources.Load(strIconImage, typeof(Texture2D)) as Texture2D;
        Texture2D texThumbNormalImage = Resources.Load(strThumbNormalImage, typeof(Texture2D)) as Texture2D;
        Texture2D texThumbHoverImage = Resources.Load(strThumbHoverImage, typeof(Texture2D)) as Texture2D;
        Texture2D texThumbActiveImage = Resources.Load(strThumbActiveImage, typeof(Texture2D)) as Texture2D;
        Texture2D texUpButtonNormalImage = Resources.Load(strUpButtonNormalImage, typeof(Texture2D)) as Texture2D;
        Texture2D texUpButtonHoverImage = Resources.Load(strUpButtonHoverImage, typeof(Texture2D)) as Texture2D;
        Texture2D texUpButtonActiveImage = Resources.Load(strUpButtonActiveImage, typeof(Texture2D)) as Texture2D;
        Texture2D texDownButtonNormalImage = Resources.Load(strDownButtonNormalImage, typeof(Texture2D)) as Texture2D;
        Texture2D texDownButtonHoverImage = Resources.Load(strDownButtonHoverImage, typeof(Texture2D)) as Texture2D;
        Texture2D texDownButtonActiveImage = Resources.Load(strDownButtonActiveImage, typeof(Texture2D)) as Texture2D;
        Texture2D texThumbLeft = Resources.Load(strThumbLeft, typeof(Texture2D)) as Texture2D;
        Texture2D texThumbRight = Resources.Load(strThumbRight, typeof(Texture2D)) as Texture2D;
        Texture2D texFrontImage = Resources.Load(strFrontImage, typeof(Texture2D)) as Texture2D;
        Texture2D texProgressImage = Resources.Load(strProgressImage, typeof(Texture2D)) as Texture2D;
        Texture2D texInBackgroundImage = Resources.Load(strInBackgroundImage, typeof(Texture2D)) as Texture2D;
        Texture2D texOutBackgroundImage = Resources.Load(strOutBackgroundImage, typeof(Texture2D)) as Texture2D;
        // The element's tag name picks the frame type and its constructor arguments; an unknown
        // tag leaves frmThis null.
        switch (xmlElement.Name)
        {
            case "Window":
                frmThis = new Window(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, texNormalImage, strEffect);
                break;
            case "Button":
                frmThis = new Button(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texDisableImage, strEffect);
                break;
            case "Label":
                frmThis = new Label(strName, strAnchor, v2LocalPosition, v2Size, strText, eTextAnchor, colorNormal, texNormalImage, strEffect);
                break;
            case "NumberLabel":
                frmThis = new NumberLabel(strName, strAnchor, v2LocalPosition, v2Size, strText, strEffect);
                break;
            case "RollLabel":
                frmThis = new RollLabel(strName, strAnchor, v2LocalPosition, v2Size, strTexts, eTextAnchor, colorNormal, texNormalImage, strEffect);
                break;
            case "TextField":
                frmThis = new TextField(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, texNormalImage, strEffect);
                break;
            case "PasswordField":
                frmThis = new PasswordField(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, texNormalImage, strEffect);
                break;
            case "RadioButtonNotOverlay":
                frmThis = new RadioButtonNotOverlay(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texSNormalImage, texSHoverImage, texSActiveImage, strEffect);
                break;
            case "RadioButtonOverlay":
                frmThis = new RadioButtonOverlay(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texSNormalImage, texSHoverImage, texSActiveImage, strEffect);
                break;
            case "CheckBox":
                frmThis = new CheckBox(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texSNormalImage, texSHoverImage, texSActiveImage, strEffect);
                break;
            case "RadioButtonGroup":
                frmThis = new RadioButtonGroup(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect);
                break;
            case "LevelButton":
                frmThis = new LevelButton(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texActiveImage, strEffect);
                break;
            case "LevelButtonGroup":
                frmThis = new LevelButtonGroup(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect);
                break;
            case "Avatar":
                frmThis = new Avatar(strName, strAnchor, v2LocalPosition, v2Size, texAvatarImage, strEffect);
                break;
            case "SquareIcon":
                frmThis = new SquareIcon(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texDisableImage, texIconImage, strEffect);
                break;
            case "CircleIcon":
                frmThis = new CircleIcon(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texDisableImage, texIconImage, strEffect);
                break;
            case "SkillIcon":
                frmThis = new SkillIcon(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, texDisableImage, texIconImage, strEffect);
                break;
            case "DropDownList":
                frmThis = new DropDownList(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect);
                break;
            case "ScrollView":
                frmThis = new ScrollView(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage, texUpButtonNormalImage, texUpButtonHoverImage, texUpButtonActiveImage, texDownButtonNormalImage, texDownButtonHoverImage, texDownButtonActiveImage, strEffect);
                break;
            case "ScrollEntry":
                frmThis = new ScrollEntry(strName, strAnchor, v2LocalPosition, v2Size, strEffect);
                break;
            case "ChatArea":
                frmThis = new ChatArea(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, texNormalImage, strEffect);
                break;
            case "ButtonGroup":
                frmThis = new ButtonGroup(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect);
                break;
            case "MeasuringBar":
                frmThis = new MeasuringBar(strName, strAnchor, v2LocalPosition, v2Size, v2ProgressPositionOffset, iProgressLength, texFrontImage, texProgressImage, texInBackgroundImage, texOutBackgroundImage, strThumbDirection, strEffect);
                break;
            case "Slider":
                frmThis = new Slider(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage, strThumbDirection, strEffect);
                break;
            case "MinimapSlider":
                frmThis = new MinimapSlider(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage, texThumbLeft, texThumbRight, strEffect);
                break;
            case "HealthBar":
                frmThis = new HealthBar(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texActiveImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage, strThumbDirection, strEffect);
                break;
            case "CountdownLabel":
                frmThis = new CountdownLabel(strName, strAnchor, v2LocalPosition, v2Size, strText, eTextAnchor, colorNormal, texNormalImage, strEffect);
                break;
            case "SkillTreeIcon":
                frmThis = new SkillTreeIcon(strName, strAnchor, v2LocalPosition, v2Size, strText, rectTextOffset, colorNormal, colorHover, colorActive, texNormalImage, texHoverImage, texActiveImage, strEffect);
                break;
            case "Group":
                frmThis = new Group(strName, strAnchor, v2LocalPosition, v2Size, strText, colorNormal, texNormalImage, strEffect);
                break;
            case "SequenceAnimation":
                frmThis = new SequenceAnimation(strName, strAnchor, v2LocalPosition, v2Size, listSequenceImage, bInfinite, fStartDelay, fInterval, strEffect);
                break;
            case "ValueBar":
                frmThis = new ValueBar(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect);
                break;
        }
        // A null return makes callers skip the element, and its children are never parsed because
        // the recursion below is not reached.
        if (frmThis == null)
        {
            return frmThis;
        }
        frmThis.IsDisplayWhenMouseOver = bDisplayWhenHover;
        // Font names map to fonts held by DataCenter. An empty or unknown name falls back to
        // UIFont, the same font as quti.
        switch (strFont)
        {
            case "quti":
                frmThis.Style.font = DataCenter.Instance.UIFont;
                break;
            case "yahei":
                frmThis.Style.font = DataCenter.Instance.UIFontDescription;
                break;
            case "老虎机":
                frmThis.Style.font = DataCenter.Instance.UIFontRoll;
                break;
            default:
                frmThis.Style.font = DataCenter.Instance.UIFont;
                break;
        }
        // Buttons keep a separate disabled style, which gets the same font so disabled text
        // matches the normal text.
        if (frmThis is Button)
        {
            (frmThis as Button).DisableStyle.font = frmThis.Style.font;
        }
        // The frame is hidden when Visible is false in any letter case, for example FALSE, or when
        // DisplayWhenHover is set. Any other Visible value keeps the visibility the constructor
        // left.
        if (String.Compare(strVisible, "false", true) == 0 || bDisplayWhenHover)
        {
            frmThis.Visible = false;
        }
        // Handlers are attached only when a conversion produced one; an Event name that does not
        // resolve leaves the frame without that handler.
        if (methodEvent != null)
        {
            frmThis.AddEvent(methodEvent);
        }
        if (methodDoubleClickEvent != null)
        {
            frmThis.AddDoubleClickEvent(methodDoubleClickEvent);
        }
        if (methodDragEventList != null)
        {
            frmThis.AddDragEvent(methodDragEventList);
        }
        // Effects are initialised after style, visibility and handlers are set and before children
        // are attached.
        frmThis.InitEffects();

        // Child elements are parsed by the same rules and attached through the container's
        // AddChild, which may change their visibility again; ValueBar, for one, shows or hides
        // each child by its position.
        for (XmlElement childElement = (XmlElement)xmlElement.FirstChild; childElement != null; childElement = (XmlElement)childElement.NextSibling)
        {
            Frame frmChild = ParseXml(childElement);
            if (frmChild != null)
            {
                frmThis.AddChild(frmChild);
            }
        }

        return frmThis;
    }
    /// <summary>
    /// Handles the Escape and Menu keys on release. Escape on a visible Login asks for confirmation
    /// before quitting. During a visible Battle, either key pauses unless CountDown or HelpWindow
    /// is visible.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Login takes priority: while it is visible, Escape only opens the quit confirmation
            // and the battle check is skipped.
            if (GetFrame(@"Login") != null && GetFrame(@"Login").Visible)
            {
                PhoneUIFunctions.ConfirmWindow.Show();
                PhoneUIFunctions.ConfirmWindow.SetText(DataCenter.Instance.FindString(13));
                PhoneUIFunctions.ConfirmWindow.action = Quit;
                PhoneUIFunctions.ConfirmWindow.agument = 0;
            }
            else if (GetFrame(@"Battle") != null && GetFrame(@"Battle").Visible)
            {
                // A missing CountDown or HelpWindow frame counts as not visible, so the pause
                // still happens.
                if (GetFrame(@"CountDown") == null || !GetFrame(@"CountDown").Visible)
                {
                    if (GetFrame(@"HelpWindow") == null || !GetFrame(@"HelpWindow").Visible)
                    {
                        PhoneUIFunctions.BattlePause.Pause(null);
                    }
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            if (GetFrame(@"Battle") != null && GetFrame(@"Battle").Visible)
            {
                if (GetFrame(@"CountDown") == null || !GetFrame(@"CountDown").Visible)
                {
                    if (GetFrame(@"HelpWindow") == null || !GetFrame(@"HelpWindow").Visible)
                    {
                        PhoneUIFunctions.BattlePause.Pause(null);
                    }
                }
            }
        }
    }
    /// <summary>
    /// quit the program
    /// </summary>
    /// <param name="iParam"></param>
    public void Quit(int iParam = 0)
    {
        // The int parameter is ignored; its shape is what lets Update assign Quit to
        // ConfirmWindow.action.
        Application.Quit();
    }
    /// <summary>
    /// draw all the ui
    /// </summary>
    public void Draw()
    {
        // Frames are drawn in list order, so windows at the front are drawn first and non-window
        // frames after them.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible)
            {
                m_lUIs[i].Draw(false);
            }
        }
        // The mouse icon is drawn last, on top of all frames, centred on the pointer: a 64x64 icon
        // at mouse (200,150) covers (168,118) to (232,182). width/2 is integer division, so an odd
        // size shifts the icon by half a pixel.
        if (m_icnIconOnMouse != null)
        {
            Event e = Event.current;
            GUI.DrawTexture(new Rect(e.mousePosition.x - m_icnIconOnMouse.width / 2, e.mousePosition.y - m_icnIconOnMouse.height / 2, m_icnIconOnMouse.width, m_icnIconOnMouse.height), m_icnIconOnMouse);
        }
    }
    /// <summary>
    /// find specified ui
    /// </summary>
    /// <param name="strTopFrameName">top ui's name</param>
    /// <param name="strFrameName">specified ui's name</param>
    /// <returns></returns>
    public Frame GetFrame(string strTopFrameName, string strFrameName)
    {
        // Only the first top-level frame with the given name is searched, and its GetChild result
        // is returned as is, even when a later top-level frame of that name holds the child.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strTopFrameName)
            {
                return m_lUIs[i].GetChild(strFrameName);
            }
        }
        return null;
    }
    /// <summary>
    /// find specified ui
    /// </summary>
    /// <param name="strFrameName">specified ui's name</param>
    /// <returns></returns>
    public Frame GetFrame(string strFrameName)
    {
        // Returns the first top-level frame with this name, or null; child frames are not
        // searched.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strFrameName)
            {
                return m_lUIs[i];
            }
        }
        return null;
    }
    /// <summary>
    /// check whether player hit the visible ui
    /// </summary>
    /// <param name="v2MousePosition">mouse position</param>
    /// <returns></returns>
    public bool IsHitUI(Vector2 v2MousePosition)
    {
        // Hit-tests only the rectangles of visible top-level frames, edges included. A frame at
        // (100,50) with size (200,80) is hit for x from 100 to 300 and y from 50 to 130, so a
        // child drawn outside its parent does not count.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == false)
            {
                continue;
            }
            if (v2MousePosition.x >= m_lUIs[i].WorldPosition.x && v2MousePosition.x <= m_lUIs[i].WorldPosition.x + m_lUIs[i].Size.x
                && v2MousePosition.y >= m_lUIs[i].WorldPosition.y && v2MousePosition.y <= m_lUIs[i].WorldPosition.y + m_lUIs[i].Size.y)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// While this is non-null, Draw paints the texture under the mouse on every GUI pass; setting
    /// it to null stops the drawing.
    /// </summary>
    Texture2D m_icnIconOnMouse;
    public Texture2D IconOnMouse
    {
        get { return m_icnIconOnMouse; }
        set { m_icnIconOnMouse = value; }
    }
    /// <summary>
    /// display specified ui
    /// </summary>
    /// <param name="strName">specified ui's name</param>
    public void DisplayUI(string strName, bool bReset = true)
    {
        // Builds the UI from the config if needed, so it can be shown without an earlier CreateUI.
        // With a name the config lacks, the loop finds no match and nothing is shown.
        CreateUI(strName);

        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strName)
            {
                // With bReset false the frame keeps its previous state and OnStart is not called.
                if (bReset == true)
                {
                    m_lUIs[i].Reset();
                    m_lUIs[i].OnStart();
                }
                m_lUIs[i].Visible = true;
                // Only the first frame with this name is shown, and ProcessSpecificUI then reacts
                // to its new visibility.
                ProcessSpecificUI(m_lUIs[i]);
                return;
            }
        }
    }
    /// <summary>
    /// hide specified ui
    /// </summary>
    /// <param name="strName">specified ui's name</param>
    public void HideUI(string strName)
    {
        // Unlike DisplayUI, this loop does not return early, so every top-level frame with this
        // name is hidden and processed.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Name == strName)
            {
                m_lUIs[i].Visible = false;
                ProcessSpecificUI(m_lUIs[i]);
                m_lUIs[i].ClearAllAnimators(true, typeof(UI.Animator.DisplacementAnimator));
            }
        }
    }
    /// <summary>
    /// Hides every top-level frame directly, without ProcessSpecificUI or clearing animators, so
    /// the Battle check there does not run.
    /// </summary>
    public void HideAllUIs()
    {
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            m_lUIs[i].Visible = false;
        }
    }
    /// <summary>
    /// delete specified ui
    /// </summary>
    /// <param name="strName">specified ui's name</param>
    public void DeleteUI(string strName)
    {
        // The index only advances when nothing is removed, so consecutive frames with the same
        // name are all deleted.
        for (int i = 0; i < m_lUIs.Count; )
        {
            if (m_lUIs[i].Name == strName)
            {
                // Clearing the slot first makes Remove search for null, which removes the first
                // null entry; that entry is the slot just cleared when the list held no earlier
                // null.
                m_lUIs[i] = null;
                m_lUIs.Remove(m_lUIs[i]);
                // Runs after each removed frame, so assets no longer referenced can be released.
                Resources.UnloadUnusedAssets();
            }
            else
            {
                ++i;
            }
        }
    }
    public void ClearNonBattleUIs()
    {
        for (int i = 0; i < m_aNonBattleUI.Length; ++i)
        {
            DeleteUI(m_aNonBattleUI[i]);
        }
    }
    public void CreateBattleUIs()
    {
        // Each name is built hidden from the config, and a name that already exists is skipped.
        for (int i = 0; i < m_aBattleUI.Length; ++i)
        {
            CreateUI(m_aBattleUI[i]);
        }
    }
    public void ClearBattleUIs()
    {
        for (int i = 0; i < m_aBattleUI.Length; ++i)
        {
            DeleteUI(m_aBattleUI[i]);
        }
    }
    /// <summary>
    /// Only Battle has an effect: when it becomes visible, the 3D login effect is destroyed. Hiding
    /// Battle, and the CreateCharacter and Lineup cases, do nothing.
    /// </summary>
    private void ProcessSpecificUI(Frame frmUI)
    {
        switch (frmUI.Name)
        {
            case @"CreateCharacter":
                break;
            case @"Lineup":
                break;
            case @"Battle":
                if (frmUI.Visible == true)
                {
                    DestroyUIEffect();
                }
                break;
        }
    }
    /// <summary>
    /// Character camera, found and deactivated by the first CreateUI() call.
    /// </summary>
    GameObject m_goCharacterCamera;
    /// <summary>
    /// create ui effect
    /// </summary>
    public void CreateUIEffect()
    {
        // At most one effect exists: this name lookup returns early, and renaming the instance
        // below lets both this check and DestroyUIEffect find it.
        if (GameObject.Find(@"_UIEffect") != null)
        {
            return;
        }
        GameObject goEffect = GameObject.Instantiate(Resources.Load(@"UI/login")) as GameObject;
        goEffect.name = @"_UIEffect";
        goEffect.transform.position = new Vector3(-0.2f, 99.1f, 1.5f);
        goEffect.transform.Rotate(Vector3.up, 180f * 0.017453292f);
    }
    /// <summary>
    /// destory ui effect
    /// </summary>
    public void DestroyUIEffect()
    {
        if (GameObject.Find(@"_UIEffect") == null)
        {
            return;
        }
        // DestroyImmediate removes the object at once rather than at the end of the frame, so a
        // following Find no longer sees it.
        GameObject.DestroyImmediate(GameObject.Find(@"_UIEffect"));
    }
    /// <summary>
    /// Always returns false, so a mouse press is never consumed here.
    /// </summary>
    public bool OnMouseDown(Vector2 v2Position)
    {
        return false;
    }
    /// <summary>
    /// Unlike the other handlers, mouse-up is not gated by IsHitUI: the click effect plays wherever
    /// the release happens, and every release is offered to the visible frames.
    /// </summary>
    public bool OnMouseUp(Vector2 v2MousePosition)
    {
        Frame frm = GetFrame("ClickEffect");
        if (frm != null)
        {
            (frm as SequenceAnimation).ReStart();
            // ClickEffect must be a SequenceAnimation, because the as cast gives null otherwise
            // and ReStart would throw. The frame is centred on the release point and then moved 30
            // right and 40 up: a 100x100 frame released at (400,300) is placed at (380,210).
            frm.LocalPosition = new Vector2(v2MousePosition.x - frm.Size.x / 2f + 30, v2MousePosition.y - frm.Size.y / 2f - 40);
            frm.Visible = true;
        }

        // Visible frames receive the event in list order, and the first one that returns true
        // stops the loop.
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].OnMouseUp(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Drag start, move and end are forwarded only when the point lies on a visible top-level
    /// frame; after that, the first visible frame that returns true consumes the event.
    /// </summary>
    public bool OnStartDrag(Vector2 v2MousePosition)
    {
        if (IsHitUI(v2MousePosition) == false)
        {
            return false;
        }
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].StartDrag(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same gate as OnStartDrag: a move outside every visible top-level frame returns false, even
    /// in the middle of a drag.
    /// </summary>
    public bool OnDragMove(Vector2 v2MousePosition)
    {
        if (IsHitUI(v2MousePosition) == false)
        {
            return false;
        }
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].DragMove(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// An end point outside every visible frame is not forwarded, so no frame gets EndDrag for it.
    /// </summary>
    public bool OnEndDrag(Vector2 v2MousePosition)
    {
        if (IsHitUI(v2MousePosition) == false)
        {
            return false;
        }
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].EndDrag(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Click uses the same hit gate and first-consumer order as the drag handlers.
    /// </summary>
    public bool OnClick(Vector2 v2MousePosition)
    {
        if (IsHitUI(v2MousePosition) == false)
        {
            return false;
        }
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].Click(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Double click is gated and dispatched the same way as OnClick.
    /// </summary>
    public bool OnDoubleClick(Vector2 v2MousePosition)
    {
        if (IsHitUI(v2MousePosition) == false)
        {
            return false;
        }
        for (int i = 0; i < m_lUIs.Count; ++i)
        {
            if (m_lUIs[i].Visible == true)
            {
                if (m_lUIs[i].DoubleClick(v2MousePosition) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Top-level frames only. List order sets both draw order and input priority, with windows
    /// inserted at the front.
    /// </summary>
    List<UI.Frame> m_lUIs = new List<UI.Frame>();
}
