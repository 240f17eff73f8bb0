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

        public bool Succeeded => Code == 0;
    }
}
