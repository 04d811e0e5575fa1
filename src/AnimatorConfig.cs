/*
 * Builds a table of UI animator prototypes, keyed by name, from the XML config "Config/UIEffect"
 * and hands out copies of them on request. Create walks the children of the root element, and
 * CreateAnimator sends each one, by its element name, to one of five builders. Each builder reads
 * the shared attributes Name, StartDelay, Related, Infinite, Repeat, Removable and Event, plus one
 * keyframe per child element, and stores a new animator in m_dAnimators. GetAnimator returns a
 * Clone of the stored prototype, so the stored instances are never played directly. Create has to
 * run before any lookup; until then every name yields null.
 */
using System.Collections.Generic;
using System.Xml;
using STAR;
using STAR.Sound;
using UI.Animator;
using UnityEngine;

/// <summary>
/// 該類型是實作效果建置設定的類型
/// </summary>
public class AnimatorConfig : Singleton<AnimatorConfig>
{
    /// <summary>
    /// Prototypes keyed by their Name attribute, using the default case-sensitive string
    /// comparison. A second entry with the same name makes Dictionary.Add throw ArgumentException,
    /// and that exception ends the rest of Create.
    /// </summary>
    private Dictionary<string, BaseAnimator> m_dAnimators = new Dictionary<string, BaseAnimator>();

    /// <summary>
    /// Constructor.
    /// </summary>
    public AnimatorConfig() { }

    /// <summary>
    /// 將讀到的設定建立效果
    /// </summary>
    public void Create()
    {
        // The table is never cleared, so calling Create a second time re-adds the same names and
        // throws on the first one.
        XmlDocument kXmlDoc = ConfigReader.ReadConfig("Config/UIEffect");
        XmlElement kRoot = kXmlDoc.DocumentElement;
        // Every child of the root is cast to XmlElement, so a comment or text node between entries
        // throws InvalidCastException. The loop ends when NextSibling returns null.
        for (XmlElement kNode = (XmlElement)kRoot.FirstChild; kNode != null; kNode = (XmlElement)kNode.NextSibling)
        {
            CreateAnimator(kNode);
        }
    }

    /// <summary>
    /// 建立效果
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateAnimator(XmlElement element)
    {
        // Names must match exactly. Any other element falls to default and adds nothing to the
        // table.
        switch (element.Name)
        {
            case "ScaleEffect":
                {
                    CreateSizeAnimator(element);
                    break;
                }
            case "RotateEffect":
                {
                    CreateRotateAnimator(element);
                    break;
                }
            case "AlphaEffect":
                {
                    CreateAlphaAnimator(element);
                    break;
                }
            case "MoveEffect":
                {
                    CreateDisplacementAnimator(element);
                    break;
                }
            case "ColorEffect":
                {
                    CreateColorAnimator(element);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 建立實作SizeAnimator
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateSizeAnimator(XmlElement element)
    {
        string strName = element.GetAttribute("Name");
        float fStartDelay = ConfigReader.ConvertStringToFloat(element.GetAttribute("StartDelay"));
        bool bRelated = ConfigReader.ConvertStringToBool(element.GetAttribute("Related"));
        bool bInfinite = ConfigReader.ConvertStringToBool(element.GetAttribute("Infinite"));
        // Repeat is the cycle count. Animators decrement it once per finished cycle, and only
        // while it is positive. A negative value therefore never reaches 0 and the effect cycles
        // forever. A value of 0 puts the effect into its finished branch on the first Update.
        int iRepeatCount = ConfigReader.ConvertStringToInt(element.GetAttribute("Repeat"));
        bool bRemovable = ConfigReader.ConvertStringToBool(element.GetAttribute("Removable"));
        List<float> lTime = new List<float>();
        List<Vector2> lScale = new List<Vector2>();
        // Each child is one segment. Its Time is that segment's duration, not a running total,
        // because the animators add it to their start time when the segment finishes. Its Scale is
        // the size reached at the segment's end. The two lists get one entry per child.
        for (XmlElement node = (XmlElement)element.FirstChild; node != null; node = (XmlElement)node.NextSibling)
        {
            float fTime = ConfigReader.ConvertStringToFloat(node.GetAttribute("Time"));
            lTime.Add(fTime);
            Vector2 v2Scale = ConfigReader.ConvertStringToVector2(node.GetAttribute("Scale"));
            lScale.Add(v2Scale);
        }
        // The resolved method is stored unbound; BaseAnimator wraps it in a UIEvent once a target
        // frame is assigned.
        System.Reflection.MethodInfo miMethod = ConfigReader.ConvertStringToMethod(element.GetAttribute("Event"));

        // Scale effects read no Sound attribute, so UISoundType.Count is passed as their sound.
        m_dAnimators.Add(strName, new SizeAnimator(strName, lScale, lTime, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, STAR.Sound.UISoundManager.UISoundType.Count));
    }

    /// <summary>
    /// 建立實作RotateAnimator
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateRotateAnimator(XmlElement element)
    {
        string strName = element.GetAttribute("Name");
        float fStartDelay = ConfigReader.ConvertStringToFloat(element.GetAttribute("StartDelay"));
        bool bRelated = ConfigReader.ConvertStringToBool(element.GetAttribute("Related"));
        bool bInfinite = ConfigReader.ConvertStringToBool(element.GetAttribute("Infinite"));
        int iRepeatCount = ConfigReader.ConvertStringToInt(element.GetAttribute("Repeat"));
        bool bRemovable = ConfigReader.ConvertStringToBool(element.GetAttribute("Removable"));
        List<float> lTime = new List<float>();
        List<float> lAngle = new List<float>();
        for (XmlElement node = (XmlElement)element.FirstChild; node != null; node = (XmlElement)node.NextSibling)
        {
            float fTime = ConfigReader.ConvertStringToFloat(node.GetAttribute("Time"));
            lTime.Add(fTime);
            // The angle is in degrees, the unit GUIUtility.RotateAroundPivot takes when
            // RotateAnimator applies it.
            float fAngle = ConfigReader.ConvertStringToFloat(node.GetAttribute("Angle"));
            lAngle.Add(fAngle);
        }
        System.Reflection.MethodInfo miMethod = ConfigReader.ConvertStringToMethod(element.GetAttribute("Event"));

        m_dAnimators.Add(strName, new RotateAnimator(strName, lAngle, lTime, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, STAR.Sound.UISoundManager.UISoundType.Count));
    }

    /// <summary>
    /// 建立實作AlphaAnimator
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateAlphaAnimator(XmlElement element)
    {
        string strName = element.GetAttribute("Name");
        float fStartDelay = ConfigReader.ConvertStringToFloat(element.GetAttribute("StartDelay"));
        bool bRelated = ConfigReader.ConvertStringToBool(element.GetAttribute("Related"));
        bool bInfinite = ConfigReader.ConvertStringToBool(element.GetAttribute("Infinite"));
        int iRepeatCount = ConfigReader.ConvertStringToInt(element.GetAttribute("Repeat"));
        bool bRemovable = ConfigReader.ConvertStringToBool(element.GetAttribute("Removable"));
        List<float> lTime = new List<float>();
        List<float> lAlpha = new List<float>();
        for (XmlElement node = (XmlElement)element.FirstChild; node != null; node = (XmlElement)node.NextSibling)
        {
            float fTime = ConfigReader.ConvertStringToFloat(node.GetAttribute("Time"));
            lTime.Add(fTime);
            float fAlpha = ConfigReader.ConvertStringToFloat(node.GetAttribute("Alpha"));
            lAlpha.Add(fAlpha);
        }
        System.Reflection.MethodInfo miMethod = ConfigReader.ConvertStringToMethod(element.GetAttribute("Event"));

        // Only alpha and move effects read Sound. XmlElement.GetAttribute returns an empty string
        // for a missing attribute, so the check leaves the sound at Count.
        string strSound = element.GetAttribute("Sound");
        UISoundManager.UISoundType eSound = UISoundManager.UISoundType.Count;
        if (strSound != string.Empty)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
            // UISoundType member, which aborts Create.
            eSound = (UISoundManager.UISoundType)System.Enum.Parse(typeof(UISoundManager.UISoundType), element.GetAttribute("Sound"));
        }

        m_dAnimators.Add(strName, new AlphaAnimator(strName, lAlpha, lTime, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eSound));
    }

    /// <summary>
    /// 建立實作DisplacementAnimator
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateDisplacementAnimator(XmlElement element)
    {
        string strName = element.GetAttribute("Name");
        float fStartDelay = ConfigReader.ConvertStringToFloat(element.GetAttribute("StartDelay"));
        bool bRelated = ConfigReader.ConvertStringToBool(element.GetAttribute("Related"));
        bool bInfinite = ConfigReader.ConvertStringToBool(element.GetAttribute("Infinite"));
        int iRepeatCount = ConfigReader.ConvertStringToInt(element.GetAttribute("Repeat"));
        bool bRemovable = ConfigReader.ConvertStringToBool(element.GetAttribute("Removable"));
        List<float> lTime = new List<float>();
        List<Vector2> lPosition = new List<Vector2>();
        for (XmlElement node = (XmlElement)element.FirstChild; node != null; node = (XmlElement)node.NextSibling)
        {
            float fTime = ConfigReader.ConvertStringToFloat(node.GetAttribute("Time"));
            lTime.Add(fTime);
            // Position is an offset when Related is true and an absolute local position otherwise.
            // A component equal to 0.01 is rewritten when a target frame is assigned (see
            // DisplacementAnimator.Target).
            Vector2 v2Position = ConfigReader.ConvertStringToVector2(node.GetAttribute("Position"));
            lPosition.Add(v2Position);
        }
        System.Reflection.MethodInfo miMethod = ConfigReader.ConvertStringToMethod(element.GetAttribute("Event"));

        string strSound = element.GetAttribute("Sound");
        UISoundManager.UISoundType eSound = UISoundManager.UISoundType.Count;
        if (strSound != string.Empty)
        {
            eSound = (UISoundManager.UISoundType)System.Enum.Parse(typeof(UISoundManager.UISoundType), element.GetAttribute("Sound"));
        }
        m_dAnimators.Add(strName, new DisplacementAnimator(strName, lPosition, lTime, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eSound));
    }

    /// <summary>
    /// 建立實作ColorAnimator
    /// </summary>
    /// <param name="element">The element.</param>
    public void CreateColorAnimator(XmlElement element)
    {
        string strName = element.GetAttribute("Name");
        float fStartDelay = ConfigReader.ConvertStringToFloat(element.GetAttribute("StartDelay"));
        bool bRelated = ConfigReader.ConvertStringToBool(element.GetAttribute("Related"));
        bool bInfinite = ConfigReader.ConvertStringToBool(element.GetAttribute("Infinite"));
        int iRepeatCount = ConfigReader.ConvertStringToInt(element.GetAttribute("Repeat"));
        bool bRemovable = ConfigReader.ConvertStringToBool(element.GetAttribute("Removable"));
        List<float> lTime = new List<float>();
        List<Color> lColor = new List<Color>();
        for (XmlElement node = (XmlElement)element.FirstChild; node != null; node = (XmlElement)node.NextSibling)
        {
            float fTime = ConfigReader.ConvertStringToFloat(node.GetAttribute("Time"));
            lTime.Add(fTime);
            // One colour per child. The colour animator blends toward it from the previous
            // keyframe, or from white for the first keyframe.
            Color clrColor = ConfigReader.ConvertStringToColor(node.GetAttribute("Color"));
            lColor.Add(clrColor);
        }
        System.Reflection.MethodInfo miMethod = ConfigReader.ConvertStringToMethod(element.GetAttribute("Event"));

        m_dAnimators.Add(strName, new ColorAnimator(strName, lColor, lTime, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, STAR.Sound.UISoundManager.UISoundType.Count));
    }

    /// <summary>
    /// 根據名稱取得指定的效果
    /// </summary>
    /// <param name="strName">名稱</param>
    /// <returns></returns>
    public BaseAnimator GetAnimator(string strName)
    {
        // A null name makes ContainsKey throw ArgumentNullException. An unknown name returns null,
        // so callers need to check the result.
        if (m_dAnimators.ContainsKey(strName))
        {
            // A clone gives each caller its own section index, start time and repeat count. For
            // scale, rotate and colour effects the clone still refers to the prototype's own
            // keyframe list objects.
            return m_dAnimators[strName].Clone();
        }
        return null;
    }
}
