using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace TelServer
{
	/// <summary>
	///  기능 : Security COPYDATASTRUCT를 구할 경우 참고, WM_COPYDATA 메시지를 위한 구조체
	/// </summary>
	public struct COPYDATASTRUCT
	{
		public nint dwData;          // function identifier  
        
		public int cbData;           // size of lpData buffer  
		/// <summary>
		/// LPStr marshals lpData as ANSI bytes, so cbData counts bytes, not chars.
		/// </summary>
		[MarshalAsAttribute(UnmanagedType.LPStr)]
		public string lpData;       // data buffer 
	}
}
