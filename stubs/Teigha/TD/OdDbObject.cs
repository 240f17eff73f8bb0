// Stand-in for the Teigha (ODA) SDK: a database object; erasing only marks it.
using System.Collections.Generic;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbObject : OdRxObject
    {
        private bool _erased;

        internal OdDbDatabase Database { get; set; }

        public OdDbDatabase database() => Database;

        public OdDbObjectId objectId() => new OdDbObjectId(this);

        public bool isErased() => _erased;

        public void erase(bool erasing = true)
        {
            _erased = erasing;
        }

        /// <summary>
        /// Copies this object for another database; objects already copied are reused.
        /// </summary>
        internal OdDbObject CopyFor(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
            if (copies.TryGetValue(this, out var existing))
            {
                return existing;
            }

            var copy = (OdDbObject)MemberwiseClone();
            copy.Database = target;
            copies[this] = copy;
            copy.CopyReferences(target, copies);
            return copy;
        }

        /// <summary>
        /// Points a fresh copy's references at copies of what they refer to.
        /// </summary>
        protected virtual void CopyReferences(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
        }

        internal static T Copy<T>(T obj, OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies) where T : OdDbObject
        {
            return (T)obj?.CopyFor(target, copies);
        }
    }
}
