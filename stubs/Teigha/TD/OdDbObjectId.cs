// Stand-in for the Teigha (ODA) SDK: the id of a database object; two ids of one object are equal.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbObjectId : OdRxObject
    {
        internal OdDbObjectId(OdDbObject target)
        {
            Target = target;
        }

        internal OdDbObject Target { get; }

        public bool isErased() => Target.isErased();

        /// <summary>
        /// Opening an erased object throws, as in the SDK.
        /// </summary>
        public OdDbObject safeOpenObject(OpenMode openMode = OpenMode.kForRead)
        {
            if (Target.isErased())
            {
                throw new OdError("eWasErased");
            }

            return Target;
        }

        public static bool operator ==(OdDbObjectId a, OdDbObjectId b) => ReferenceEquals(a, b) || (!(a is null) && !(b is null) && ReferenceEquals(a.Target, b.Target));

        public static bool operator !=(OdDbObjectId a, OdDbObjectId b) => !(a == b);

        public override bool Equals(object obj) => obj is OdDbObjectId other && this == other;

        public override int GetHashCode() => Target.GetHashCode();
    }
}
