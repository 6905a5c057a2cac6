// Stand-in for the Windows Script Host interop library IWshRuntimeLibrary (the COM reference "Windows Script Host
// Object Model"), holding only what VelvoDor uses to make start-menu shortcuts. It hands every call on to the Windows
// Script Host itself by COM late binding to "WScript.Shell", so on Windows the shortcut is really made; where there is
// no Windows Script Host, new WshShell() throws (VelvoDor catches and logs that).
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// A shortcut (.lnk) made by WshShell.CreateShortcut; Save() writes it.
    /// </summary>
    public interface IWshShortcut
    {
        string Description { set; }
        string WorkingDirectory { set; }
        string TargetPath { set; }
        void Save();
    }

    /// <summary>
    /// The Windows Script Host shell object "WScript.Shell".
    /// </summary>
    public class WshShell
    {
        private readonly object shell;

        public WshShell()
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
            {
                throw new PlatformNotSupportedException("The Windows Script Host (WScript.Shell) is not available on this machine.");
            }
            shell = Activator.CreateInstance(shellType);
        }

        /// <summary>
        /// Opens (or starts) the shortcut at pathLink; returns an IWshShortcut.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(Invoke(shell, "CreateShortcut", BindingFlags.InvokeMethod, pathLink));
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly object shortcut;

            public WshShortcut(object comShortcut)
            {
                shortcut = comShortcut;
            }

            public string Description
            {
                set { Invoke(shortcut, "Description", BindingFlags.SetProperty, value); }
            }

            public string WorkingDirectory
            {
                set { Invoke(shortcut, "WorkingDirectory", BindingFlags.SetProperty, value); }
            }

            public string TargetPath
            {
                set { Invoke(shortcut, "TargetPath", BindingFlags.SetProperty, value); }
            }

            public void Save()
            {
                Invoke(shortcut, "Save", BindingFlags.InvokeMethod);
            }
        }

        /// <summary>
        /// Late-bound call on a COM object; an error raised by the COM object is thrown as is.
        /// </summary>
        private static object Invoke(object target, string name, BindingFlags kind, params object[] args)
        {
            try
            {
                return target.GetType().InvokeMember(name, kind, null, target, args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
        }
    }
}
