// Stand-in for the Teigha (ODA) SDK: the view protocol extension that zooms to extents.
namespace Teigha.Core
{
    public class OdAbstractViewPE : OdRxObject
    {
        public static OdAbstractViewPE cast(OdGsView view) => new OdAbstractViewPE();

        /// <summary>
        /// The bound is given in eye coordinates.
        /// </summary>
        public bool zoomExtents(OdGsView view, OdGeBoundBlock3d bound)
        {
            var toWorld = view.viewingMatrix().inverse();
            var min = new OdGePoint3d(bound.Min.x, bound.Min.y, 0).transformBy(toWorld);
            var max = new OdGePoint3d(bound.Max.x, bound.Max.y, 0).transformBy(toWorld);
            view.ShowWorldBox(System.Math.Min(min.x, max.x), System.Math.Min(min.y, max.y), System.Math.Max(min.x, max.x), System.Math.Max(min.y, max.y));
            return true;
        }
    }
}
