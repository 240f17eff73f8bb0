// Stand-in for the Teigha (ODA) SDK: a variant value.
namespace Teigha.Core
{
    public class OdRxVariantValue : OdRxObject
    {
        private readonly long _value;

        public OdRxVariantValue(int value)
        {
            _value = value;
        }

        public OdRxVariantValue(long value)
        {
            _value = value;
        }

        /// <summary>
        /// Reads the value held by another variant object.
        /// </summary>
        public OdRxVariantValue(OdRxObject value)
        {
            _value = (value as OdRxVariantValue)?._value ?? 0;
        }

        public int AsInt32() => (int)_value;

        public long AsInt64() => _value;
    }
}
