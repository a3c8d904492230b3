/*
 * Forwards log messages to two functions in the native Users library as UTF-16 strings.
 */
using System.Runtime.InteropServices;

namespace UnityPlugin
{
public class UsersLog
{
    [DllImport("Users")]
    public extern static void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)]string message);

    [DllImport("Users")]
    public extern static void LogError([MarshalAs(UnmanagedType.LPWStr)]string message);
}
}
