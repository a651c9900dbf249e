namespace Callalor.DDP.Constants
{
    /// <summary>
    /// The string values, not the constant names, are what other code stores and compares, so a
    /// constant can be renamed freely but changing its text breaks the match.
    /// </summary>
    class DDPConstants
    {
        /// <summary>
        /// The private constructor means the class is never instantiated and only serves as a
        /// holder of constants.
        /// </summary>
        private DDPConstants()
        {
        }

        #region IPC

        public const string Arg_CreateStartAssembly = "CreateStartAssembly";

        #endregion

        #region attributes

        public const string Arg_DeleteResourcesCacheFile = "DeleteResourcesCacheFile";

        public const string Arg_InitRemotePanelUpdate = "initRemotePanelUpdaterAtOnce";

        /// <summary>
        /// Arg_LoadingSequence and Args_LoadingSequence hold the same text, so both refer to the
        /// same argument.
        /// </summary>
        public const string Arg_LoadingSequence = "LoadingSequence";

        public const string Arg_NoSplashScreenInfo = "NoSplashScreenInfo";

        public const string Arg_StartWithoutGlobalHooks = "startWithoutGlobalHooks";

        public const string Arg_StartWithoutSplash = "startWithoutSplashScreen";

        public const string Arg_Tickcount = "tickcount";

        public const string Arg_UseExternalSplashImage = "externalSplashImage";

        public const string Args_AskOnClose = "askonclose";

        public const string Args_ConfigXml = "configxml";

        public const string Args_Culture = "Culture";

        public const string Args_DefaultMDIWindowStyle = "defaultmdiwindowstyle";

        public const string Args_Height = "height";

        public const string Args_Left = "left";

        public const string Args_LoadingSequence = "LoadingSequence";

        public const string Args_SelectActiveProject = "SelectActiveProject";

        public const string Args_StartWithoutActiveProject = "StartWithoutActiveProject";

        public const string Args_TitlebarFirstPartOfText = "titlebarfirstpartoftext";

        public const string Args_TitlebarText = "titlebartext";

        public const string Args_Top = "top";

        public const string Args_Width = "width";

        public const string Args_WindowState = "windowstate";

        public const string Args_WindowStyle = "windowstyle";

        public const string Args_XpStyle = "xpstyle";

        public const string Args_ConfigurationName = "configName";

        public const string Arg_HideDesktopIcons = "hideDesktopIcons";

        public const string Arg_UseCustomizedMaximizedState = "useCustomizedMaximizedState";

        public const string Arg_MinimizeAllBeforePanelsVisibilityChanged = "minimizeAllBeforePanelsVisibilityChanged";

        #endregion

        #region Windows-Message

        /// <summary>
        /// Both sides of a message exchange must use exactly these names.
        /// </summary>
        public const string RegisterForPanelServiceMessages = "REGISTER_FOR_PANELSERVICE_MESSAGES";

        public const string UnRegisterForPanelServiceMessages = "UNREGISTER_FOR_PANELSERVICE_MESSAGES";

        public const string ActivateApplicationMessage = "ACTIVATE_APPLICATION";

        public const string DeActivateApplicationMessage = "DEACTIVATE_APPLICATION";

        public const string HandledMessage = "MESSAGE_HANDLED";  // use this to send a handled message

        #endregion

        #region Help and Menues

        public const string HelpFile = "IndraWorks_UsersGuide.chm"; // use this to localize (e.g. "IndraWorks_UsersGuide_deu.chm")

        public const string RestartInfoSection = "RestartInfoSection";

        public const string RestartInfoLastFocusedWindow = "LastFocusedWindow";

        public const string RestartInfoLastFocusedDocumentWindow = "LastFocusedDocumentWindow";

        public const string RestartInfoLastFocusedToolWindow = "LastFocusedToolWindow";

        public const string IgnoreRestoreLayoutInStartup = "IgnoreRestoreLayoutInStartup";

        public const string DefaultPerspectiveWorkAreaWidth = "DefaultPerspectiveWorkAreaWidth";

        public const string DefaultPerspectiveWorkAreaHeight = "DefaultPerspectiveWorkAreaHeight";

        /// <summary>
        /// DocWindowCount names the key "DisplayedWindowsInMenu", so the text differs from the
        /// constant name.
        /// </summary>
        public const string DocWindowListSection = "DocWindowList";

        public const string DocWindowCount = "DisplayedWindowsInMenu";


        /// <summary>
        /// The default of 10 entries lies within the bounds of 4 to 16 given below.
        /// </summary>
        public const int DocWindowMenu_DefaultCount = 10;

        public const int DocWindowMenu_DefaultCountMin = 4;

        public const int DocWindowMenu_DefaultCountMax = 16;

        public const int OPDShutDownPriorityLevel = 641;
        public const int ENGShutDownPriorityLevel = 642;



        #endregion

    }

}
