namespace NurEmrMaintain
{
    /// <summary>
    /// The login defaults: the current user name and code that Comm keeps.
    /// </summary>
    public static class GlobalInfo
    {
        public static string SSUSERNAME { get { return Comm.UserName; } }
        public static string SSUSERCODE { get { return Comm.UserCode; } }
    }
}
