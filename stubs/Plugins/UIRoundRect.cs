// Stand-in for the project's rounded-rectangle UI shape (Scripts.Core.Tools.UIShapes), a Graphic.
namespace Scripts.Core.Tools.UIShapes
{
    public class UIRoundRect : UnityEngine.UI.Graphic { }
}
