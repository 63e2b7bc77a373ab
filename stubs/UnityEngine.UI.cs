// Stand-in for Unity's UI: the image's fill and the text.
namespace UnityEngine.UI;

public class Image : Behaviour { public float fillAmount; }
public class Text : Behaviour { public string text; }
