/*
 * Declares the enums that describe students and the console. StudentState holds combinable flags
 * for a student, ConsoleState and RailMode hold one value each, and StringTableKey holds ids for
 * looking up texts. StringTableKey mixes small column, popup and status keys with menu keys that
 * share their numbers with the WmsApiCommand members of the same name. The console tasks rely on
 * this when they pass a command and its key to their base. None of the enums carries behavior;
 * only their numbers matter.
 */
using System;
using System.Windows;
using IxlaZa.Wms.Teacher.CommandBus;

namespace IxlaZa.Wms.Teacher
{
    /// <summary>
    /// Each member is a distinct power of two, 1 &lt;&lt; 0 through 1 &lt;&lt; 29, so states
    /// combine with |. For example, Blanked | Muted is 2 + 16384 = 16386, and (state &amp;
    /// StudentState.Muted) != 0 tests one flag. The enum is internal, so its uint base needs no
    /// CLSCompliant(false).
    /// </summary>
    [Flags]
    internal enum StudentState : uint
    {
        /// <summary>
        /// Normal takes bit 0 rather than the value 0, so a state of 0 names no member.
        /// HasFlag(Normal) is true only when that bit is set.
        /// </summary>
        Normal = 1,
        Blanked = 2,
        Broadcast = 4,
        Disabled = 8,
        LoggedOff = 16,
        WebBlocked = 32,
        ApplicationBlocked = 64,
        Question = 128,
        VotePending = 256,
        RemoteControl = 512,
        Chatting = 1024,
        PrinterBlocked = 2048,
        USBBlocked = 4096,
        TestPending = 8192,
        Muted = 16384,
        Secure = 32768,
        ADName = 65536,
        Mac = 131072,
        PowerLow = 262144,
        PowerCritical = 524288,
        CoBrowsing = 1048576,
        Alert = 2097152,
        Suspended = 4194304,
        TerminalServerDisconnected = 8388608,
        TerminalServerLocked = 16777216,
        PoweredOff = 33554432,
        SecureSSPI = 67108864,
        Lite = 134217728,
        IPhone = 268435456,
        /// <summary>
        /// Video is 1 &lt;&lt; 29, so bits 30 and 31 of the uint base are the only ones left for
        /// new flags.
        /// </summary>
        Video = 536870912
    }
    /// <summary>
    /// Holds one mode at a time, not flags: values run in sequence from 0 to 20, so compare with
    /// ==. Unknown (0) is also what an unset field holds.
    /// </summary>
    [CLSCompliant(false)]
    public enum ConsoleState : UInt32
    {
        Unknown = 0,
        Active = 1,
        Inactive = 2,
        Peeking = 3,
        Blanked = 4,
        Rebroadcast = 5,
        Annotate = 6,
        Supervise = 7,
        MultiRC = 8,
        Configure = 9,
        Chatting = 10,
        Polling = 11,
        Testing = 12,
        CoBrowse = 13,
        IncomingVoice = 14,
        PreDashboard = 15,
        CobrowseInitiation = 16,
        CobrowseClient = 17,
        WatchSessionView = 18,
        WatchSessionViewPaused = 19,
        EnrollmentMessages = 20,
    }
    /// <summary>
    /// Unknown (0) is the default, so a RailMode field reads as Unknown until it is set.
    /// </summary>
    public enum RailMode
    {
        Unknown = 0,
        /// <summary>
        /// This member has the same name as its enum, so it is written RailMode.RailMode.
        /// </summary>
        RailMode = 1,
        NormalMode = 2,
    }
    /// <summary>
    /// Values are ids, not a sequence, and members are not listed in numeric order. Many menu keys
    /// carry the number of the WmsApiCommand of the same name; for example, MenuBlankScreen and
    /// IdmBlankScreen are both 32964. The two are separate enums, though, so moving between them
    /// needs a cast.
    /// </summary>
    public enum StringTableKey
    {
        /// <summary>
        /// ColumnLoginname to ColumnChannel form the run 122 to 126, listed out of order; the other
        /// column keys lie elsewhere (184, 234, 311, 345, 374).
        /// </summary>
        ColumnChannel = 126,
        ColumnApplication = 124,
        ColumnLastQuestion = 311,
        ColumnLastWebsite = 234,
        ColumnLoginname = 122,
        ColumnMachinename = 123,
        ColumnStatus = 184,
        ColumnStudentName = 345,
        ColumnVersion = 125,

        ColumnIPAddress = 374,

        ButtonBlankStudentScreen = 129,

        MenuAddSelectedStudentBackIntoClass = 32991,
        MenuBlankScreen = 32964,
        MenuUnblankScreen = 32963,
        MenuBlockInternet = 32965,
        MenuUnblockInternet = 32966,
        MenuUnmuteSpeakers = 33070,
        MenuCaptureStudentScreen = 32979,
        MenuChangeStudentChannel = 33057,
        MenuChangeStudentMachineName = 32988,
        MenuChooseRandomStudent = 33080,
        MenuCleardesktop = 33095,
        MenuClearStudentQuestion = 33021,
        MenuCobrowse = 33087,
        MenuCollectFilesFromStudent = 32987,
        MenuCompareclasslist = 33037,
        MenuConfigToolbar = 33066,
        MenuConfigureApplicationLimiting = 32969,
        MenuConfigureInternetBlocking = 32967,
        MenuCreateClassList = 33088,
        MenuCreateTest = 33063,
        MenuDismissClass = 33090,
        MenuDrawOnScreen = 32972,
        MenuEnableStudentMicRc = 33114,
        MenuEnableTeacherMicRc = 33113,
        MenuGroupLogon = 33100,
        /// <summary>
        /// MenuHelpAbout is 101, far below the other menu keys, which start at 32778.
        /// </summary>
        MenuHelpAbout = 101,
        MenuHelpCheckForUpdates = 33000,
        MenuHelpIxlazaproducts = 32997,
        MenuHelpOnlineSupport = 33022,
        MenuHelpTellAFriend = 33001,
        MenuHelpTutorials = 33091,
        MenuThumbnailsShowTooltips = 33082,
        MenuHelpUsersGuide = 32998,
        MenuHints = 33031,
        MenuLimitApplications = 32968,
        MenuLimitPrinting = 33041,
        MenuLimitUsb = 33058,
        MenuLoadAdClassList = 33092,
        MenuLoadClassList = 33089,
        MenuLogOffStudent = 32983,
        MenuMuteSpeakers = 33068,
        MenuOpenStudentHomeFolder = 33094,
        MenuOptions = 32993,
        MenuPowerOffStudent = 32982,
        MenuPowerOnStudent = 32985,
        MenuProfileLoad = 33085,
        MenuProfileSave = 33084,
        MenuRefresh = 32996,
        MenuRemoveApplicationLimiting = 32961,
        MenuRemoteAssistance = 32977,
        MenuRemovePrintLimiting = 33043,
        MenuRemoveStudentsFromClass = 32990,
        MenuRemoveUsbLimiting = 33059,
        MenuRestartStudent = 32984,
        MenuRunProgramOnStudentMachine2 = 33017,
        MenuSavecurrentclasslist = 33036,
        MenuSelectAll = 32995,
        MenuSendCtrlAltDel = 32978,
        MenuSendFilesToStudent = 32986,
        MenuSendStudentAMessage = 32981,
        MenuShowenrollmentmessages = 33038,
        MenuShowenrollmentmessages2 = 33039,
        MenuShowStudentsRunningPrograms = 33019,
        MenuShowTeacherScreenFullscreen = 32970,
        MenuShowTeacherScreenWindowed = 32971,
        MenuDemonstrateSendvideofile = 33098,
        MenuStopShowingTeacherScreen = 33006,
        MenuStopViewingStudentScreen = 33004,
        MenuStudentInternetHistory = 32980,
        MenuStudentKeystrokeHistory = 33061,
        MenuTakeTest = 33065,
        MenuTeachersAssistants = 33096,
        MenuThumbnailsAllowExpanding = 33047,
        MenuThumbnailsBestFit = 33029,
        MenuThumbnailsClassroomLayout = 33052,
        MenuThumbnailsExtraLarge = 33056,
        MenuThumbnailsLarge = 33012,
        MenuThumbnailsLoadLayout = 33074,
        MenuThumbnailsLockLayout = 33083,
        MenuThumbnailsMedium = 33011,
        MenuThumbnailsSaveLayout = 33073,
        MenuThumbnailsSelectedOnly = 33051,
        MenuThumbnailsSmall = 33010,
        MenuViewScreenfeed = 33126,
        MenuThumbnailsSnapToGrid = 33081,
        MenuUpdateIxlazaOnSelectedStudents = 32992,
        MenuViewDetails = 32778,
        MenuViewStatusWindow = 32994,
        MenuViewStudentScreen = 32976,
        MenuVote = 32974,
        MenuShowTeacherScreenDefault = 33062,
        MenuShowStudentScreenToStudents = 32973,
        MenuStopShowingStudent = 33045,
        MenuChat = 32934,

        MenuClearBlankScreenMessages = 33101,
        MenuConfigBlankScreenMessage = 33072,
        MenuStudentProperties = 33086,

        MenuAskQuestion = 33123,
        MenuCancelQuestion = 33124,

        ThumbTooltip1 = 276,
        ThumbTooltip2 = 277,
        ThumbnailUpdating = 185,
        Status = 107,
        EnrollmentStatus = 264,
        /// <summary>
        /// PopupAdminister is 1001, apart from the other popup keys, which take 10 to 17.
        /// </summary>
        PopupAdminister = 1001,


        /// <summary>
        /// Context menu keys reuse the numbers of the WmsApiCommand context entries, 33107 to 33109
        /// and 33120 to 33121.
        /// </summary>
        MenuContextBlockAll = 33107,
        MenuContextAllowList = 33108,
        MenuContextBlockList = 33109,
        MenuContextBlockAppsList = 33120,
        MenuContextAllowAppsList = 33121,

        MenuEnableTeacherMicBroadcast = 33112,

        /// <summary>
        /// These keys sit far below the resource ids above and take the values 10 to 24 in order. A
        /// new key must not reuse any number already listed in this enum.
        /// </summary>
        PopupHelp = 10,
        PopupDemonstrate = 11,
        PopupIxlaZaOnTheWeb = 12,
        PopupMonitor = 13,
        PopupOneToOne = 14,
        PopupRestrict = 15,
        PopupThumbnails = 16,
        PopupView = 17,
        TextReconnectCommandPipe = 18,
        TitleReconnectCommandPipe = 19,
        ToolbarButtonStrings = 20,

        /// <summary>
        /// These keys close the run described above at 24; the next number, 25, is not used
        /// anywhere in this enum.
        /// </summary>
        MenuSeparator = 21,
        AboutVersion = 22,
        Demo = 23,
        Menu_ClassList = 24,
    }
}
