namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Result code of a Win32 call: 0 is success, anything else the system error code.
    /// </summary>
    public struct HRESULT
    {
        public HRESULT(int code)
        {
            Code = code;
        }

        public int Code { get; }

        public bool Failed => Code != 0;

        /// <summary>
        /// Throws the system error of a failed call as a Win32Exception.
        /// </summary>
        public void ThrowIfFailed()
        {
            if (Failed)
            {
                throw new System.ComponentModel.Win32Exception(Code);
            }
        }
    }
}
