/*
 * Turns managed handlers into native function pointers and calls them through unmanaged Cdecl or
 * Stdcall pointers, checking that each delegate type receives its arguments and returns its result
 * as a native caller would see them. Input and output buffers are either pinned by fixed blocks or
 * allocated with StringToHGlobalAnsi and freed in finally. Each delegate is kept alive until its
 * pointer's last call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using EcMasterDotNet;
using Xunit;

namespace EcMasterDotNet.Tests
{
	public unsafe class CallbackTests
	{
		// Answers with the input bytes reversed, as a notification handler in native code's reach would.
		static uint ReverseInput(uint dwCode, _EC_T_NOTIFYPARMS* pParms)
		{
			// Copies no more than the smaller buffer holds but reports the full input size. With
			// three input bytes and eight output bytes, the output starts 3, 2, 1 and the count is
			// 3.
			for (uint i = 0; i < pParms->dwInBufSize && i < pParms->dwOutBufSize; i++)
				pParms->pbyOutBuf[i] = pParms->pbyInBuf[pParms->dwInBufSize - 1 - i];
			*pParms->pdwNumOutData = pParms->dwInBufSize;
			// Returning the code plus one lets the caller tell the reply from the input: 65546
			// comes back as 65547.
			return dwCode + 1;
		}

		static uint CallAsNative(Delegate handler, uint dwCode, byte[] inData, byte[] outData, out uint numOut)
		{
			IntPtr fn = Marshal.GetFunctionPointerForDelegate(handler);
			uint written = 0;
			uint result;
			// The arrays are pinned only inside this block, so the call through the pointer must
			// happen here; parms and written are stack locals and need no pinning.
			fixed (byte* pIn = inData, pOut = outData)
			{
				var parms = new _EC_T_NOTIFYPARMS { pbyInBuf = pIn, dwInBufSize = (uint)inData.Length, pbyOutBuf = pOut, dwOutBufSize = (uint)outData.Length, pdwNumOutData = &written };
				result = ((delegate* unmanaged[Cdecl]<uint, _EC_T_NOTIFYPARMS*, uint>)fn)(dwCode, &parms);
			}
			// The function pointer alone does not keep the delegate from being collected, so it is
			// held until the call has returned.
			GC.KeepAlive(handler);
			numOut = written;
			return result;
		}

		[Fact]
		public void NotificationHandlersReadInputAndWriteTheirReplyThroughTheParameterBlock()
		{
			foreach (Delegate handler in new Delegate[] { new NativeEcEventNotif(ReverseInput), new NativeRapiNotif(ReverseInput) })
			{
				var reply = new byte[8];
				Assert.Equal(65547u, CallAsNative(handler, 65546, new byte[] { 1, 2, 3 }, reply, out uint numOut));
				Assert.Equal(3u, numOut);
				// The fourth byte stays 0, showing nothing past the input length was written.
				Assert.Equal(new byte[] { 3, 2, 1, 0 }, new ArraySegment<byte>(reply, 0, 4));
			}
		}

		[Fact]
		public void MessageAndPerformanceHandlersReceiveTheirArgumentsFromNativeCalls()
		{
			IntPtr format = Marshal.StringToHGlobalAnsi("slave %d");
			IntPtr args = Marshal.StringToHGlobalAnsi("7");
			try
			{
				string seen = null;
				var dbg = new NativeDbgMsgNotif((f, a) => seen = new string(f) + "|" + new string(a));
				((delegate* unmanaged[Cdecl]<sbyte*, sbyte*, void>)Marshal.GetFunctionPointerForDelegate(dbg))((sbyte*)format, (sbyte*)args);
				Assert.Equal("slave %d|7", seen);

				var hook = new DbgMsgHookDelegate((f, a) => new string(f).Length + new string(a).Length);
				// 9 is the 8 characters of "slave %d" plus the 1 of "7".
				Assert.Equal(9, ((delegate* unmanaged[Cdecl]<sbyte*, sbyte*, int>)Marshal.GetFunctionPointerForDelegate(hook))((sbyte*)format, (sbyte*)args));

				uint time = 0;
				var perf = new NativePerfNotif((name, t) => { seen = new string(name); time = t; });
				((delegate* unmanaged[Cdecl]<sbyte*, uint, void>)Marshal.GetFunctionPointerForDelegate(perf))((sbyte*)format, 250);
				Assert.Equal(("slave %d", 250u), (seen, time));

				var returned = typeof(DbgMsgHookCallBack).GetMethod("Invoke").ReturnParameter;
				// The bool result is marshalled as one byte, so the pointer is typed to return
				// byte and true arrives as 1.
				Assert.Equal(UnmanagedType.U1, ((MarshalAsAttribute)Attribute.GetCustomAttribute(returned, typeof(MarshalAsAttribute))).Value);
				var bytes = Encoding.ASCII.GetBytes("hello\0");
				var callBack = new DbgMsgHookCallBack(msg => msg == "hello");
				var fn = (delegate* unmanaged[Stdcall]<byte*, byte>)Marshal.GetFunctionPointerForDelegate(callBack);
				fixed (byte* msg = bytes)
				{
					Assert.Equal((byte)1, fn(msg));
					// The array is still pinned and changed in place, so the next call reads
					// "jello" and returns 0.
					bytes[0] = (byte)'j';
					Assert.Equal((byte)0, fn(msg));
				}
				GC.KeepAlive(dbg); GC.KeepAlive(hook); GC.KeepAlive(perf); GC.KeepAlive(callBack);
			}
			finally
			{
				Marshal.FreeHGlobal(format);
				Marshal.FreeHGlobal(args);
			}
		}
	}
}
