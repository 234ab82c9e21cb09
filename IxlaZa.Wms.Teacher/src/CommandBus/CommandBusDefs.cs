/*
 * Gathers the fixed numbers the command bus code works with: command ids for menu items and
 * toolbar buttons, a Win32 message number and resource type ids, the request and response codes of
 * the bus, menu state bits, the request header size and event log codes. Everything here is enums
 * and constants with no behavior, so the numbers themselves are what other code relies on.
 * Changing a value changes what is read or written as that member, while renaming a member changes
 * only the source. Public enums with a uint base carry CLSCompliant(false).
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.ConstrainedExecution;
namespace IxlaZa.Wms.Teacher.CommandBus
{
    /// <summary>
    /// Menu entries are not listed in numeric order and some numbers appear twice, so look a value
    /// up by name, not by position. Casting a uint that matches no member still yields a
    /// WmsApiCommand, with no error.
    /// </summary>
    [CLSCompliant(false)]
    public enum WmsApiCommand : uint
    {
        /// <summary>
        /// Zero is the default for any unset WmsApiCommand field or array element, so None is what
        /// a command reads as before it is assigned.
        /// </summary>
        None = 0,
        
        IdmShowTeacherScreenFullScreen = 32970,
        IdmShowTeacherScreenWindowed = 32971,
        IdmEnableTeacherMicBroadcast = 33112,
        IdmStopShowingTeacherScreen = 33006,
        IdmDrawOnScreen = 32972,
        IdmShowStudentScreenToStudents = 32973,
        IdmStopShowingStudent = 33045,
        IdmDemonstrateSendVideoFile = 33098,
        IdmChat = 32934,
        IdmRunProgramOnStudentMachine = 33007,
        IdmCoBrowse = 33087,
        IdmTakeTest = 33065,
        IdmCreateTest = 33063,
        IdmVote = 32974,
        IdmClearStudentQuestion = 33021,
        IdmViewStudentScreen = 32976,
        IdmRemoteAssistance = 32977,
        IdmEnableTeacherMicRC = 33113,
        IdmEnableStudentMicRC = 33114,
        IdmSendCtrlAltDel = 32978,
        IdmStopViewingStudentScreen = 33004,
        IdmCaptureStudentScreen = 32979,
        IdmStudentInternetHistory = 32980,
        IdmStudentKeystrokeHistory = 33061,
        IdmShowStudentsRunningPrograms = 33019,
        IdmSendStudentAMessage = 32981,
        IdmChooseRandomStudent = 33080,
        IdmBlankScreen = 32964,
        IdmUnblankScreen = 32963,
        IdmBlockInternet = 32965,
        IdmUnblockInternet = 32966,
        IdmConfigureInternetBlocking = 32967,
        IdmLimitApplications = 32968,
        IdmRemoveApplicationLimiting = 32961,
        IdmConfigureApplicationLimiting = 32969,
        IdmClearDesktop = 33095,
        IdmLimitPrinting = 33041,
        IdmRemovePrintLimiting = 33043,
        IdmLimitUsb = 33058,
        IdmRemoveUsbLimiting = 33059,
        IdmMuteSpeakers = 33068,
        IdmUnmuteSpeakers = 33070,
        IdmCreateClassList = 33088,
        IdmLoadClassList = 33089,
        IdmDismissClassList = 33090,
        IdmLoadADClassList = 33092,
        IdmSaveCurrentClassList = 33036,
        IdmCompareClassList = 33037,
        IdmShowEnrollmentMessages = 33038,
        IdmRunProgramOnStudentMachine2 = 33017,
        IdmPowerOffStudent = 32982,
        IdmLogOffStudent = 32983,
        IdmRestartStudent = 32984,
        IdmGroupLogon = 33100,
        IdmPowerOnStudent = 32985,
        IdmSendFilesToStudent = 32986,
        IdmCollectFilesFromStudent = 32987,
        IdmOpenStudentHomeFolder = 33094,
        IdmChangeStudentMachineName = 32988,
        IdmChangeStudentChannel = 33057,
        IdmRemoveStudentsFromClass = 32990,
        IdmAddSelectedStudentBackIntoClass = 32991,
        IdmTeachersAssistants = 33096,
        IdmUpdateIxlaZaOnSelectedStudents = 32992,
        IdmOptions = 32993,
        IdmThumbnailsSmall = 33010,
        IdmThumbnailsMedium = 33011,
        IdmThumbnailsLarge = 33012,
        IdmThumbnailsExtraLarge = 33056,
        IdmThumbnailsBestFit = 33029,
        IdmThumbnailsSelectedOnly = 33049,
        IdmThumbnailsClassRoomLayout = 33052,
        IdmThumbnailsSnapToGrid = 33081,
        IdmThumbnailsLockLayout = 33083,
        IdmSaveLayout = 33073,
        IdmLoadLayout = 33074,
        IdmThumbnailsShowToolTips = 33082,
        IdmThumbnailsAllowExpanding = 33047,
        IdmViewDetails = 32778,
        IdmViewStatusWindow = 32994,
        IdmShowEnrollmentMessages2 = 33039,
        IdmProfileSave = 33084,
        IdmProfileLoad = 33085,
        IdmSelectAll = 32995,
        IdmRefresh = 32996,
        IdmViewScreenFeed = 33126,
        IdmHints = 33031,
        IdmHelpIxlaZaProducts = 32997,
        IdmHelpTutorials = 33091,
        IdmHelpUsersGuide = 32998,
        IdmHelpOnlineSupport = 32999,
        IdmHelpCheckForUpdates = 33000,
        IdmHelpTellAFriend = 33001,
        IdmStopShowingTeacherScreenAll = 33025,
        IdmShowTeacherScreenFullScreenAll = 33026,
        IdmShowTeacherScreenWindowedAll = 33062,
        IdmBlankScreenAll = 33024,
        IdmUnblankScreenAll = 33023,
        /// <summary>
        /// Shares 33007 with IdmRunProgramOnStudentMachine. The two compare equal, a switch can
        /// carry a case label for only one of them, and ToString on that value can give either
        /// name.
        /// </summary>
        IdmRunProgramOnRemoteMachine = 33007,
        /// <summary>
        /// Shares 33062 with IdmShowTeacherScreenWindowedAll; the same rules as for 33007 above
        /// apply.
        /// </summary>
        IdmShowTeacherScreenDefault = 33062,
        IdmStudentProperties = 33086,
        IdmClearBlankScreenMessages = 33101,
        IdmConfigBlankScreenMessage = 33072,

        IdmContextBlockAll = 33107,
        IdmContextAllowList = 33108,
        IdmContextBlockList = 33109,
        IdmContextAllowListApps = 33119,
        IdmContextBlockAppsList = 33120,
        IdmContextAllowAppsList = 33121,

        IdmAskQuestion = 33123,
        IdmCancelQuestion = 33124,


        /// <summary>
        /// Button entries use small numbers, from 144 to 1155, well below the menu entries, which
        /// start at 32778.
        /// </summary>
        IdmButtonBlankScreen = 153U,
        IdmButtonLimitApplications = 154U,
        IdmButtonShowStudentScreenToStudents = 147U,
        IdmButtonCaptureStudentScreen = 151U,
        IdmButtonMute = 403U,
        IdmButtonLimitUsb = 368U,
        IdmButtonLimitPrinting = 270U,
        IdmButtonCoBrowse = 447U,
        IdmButtonRefresh = 144U,
        IdmButtonOptions = 158U,
        IdmButtonClearDesktop = 499U,
        IdmButtonRandomStudent = 1155U,

        /// <summary>
        /// Unlike the other button entries, this one lies in the menu range, at 32975, a number no
        /// menu entry uses.
        /// </summary>
        IdmButtonRunProgramOnStudentMachine = 32975,

    }

    [CLSCompliant(false)] 
    public enum WmsApiResourceType : uint
    {
        /// <summary>
        /// These match the Win32 resource type numbers RT_BITMAP (2) and RT_STRING (6).
        /// </summary>
        Bitmap = 2,
        String = 6
    }


    [CLSCompliant(false)] 
    public enum WmsApiMessage : uint
    {
        /// <summary>
        /// The Win32 WM_SIZE message number; ResizeWindowTask passes it to its PostMessageTask
        /// base.
        /// </summary>
        WM_SIZE = 0x0005
    }

    [CLSCompliant(false)]
    public enum CommandBusCommand : uint
    {
        /// <summary>
        /// Request codes run from 0xeb000001 to 0xeb00000c, one apart, and share the high byte
        /// 0xeb. Response codes have the high byte 0xae, so no request code can equal one.
        /// </summary>
        SetVisibility = 0xeb000001,
        SelectItems = 0xeb000002,
        SendCommand = 0xeb000003,
        Synchronize = 0xeb000004,
        CheckButton = 0xeb000005,
        SetParentWindow = 0xeb000006,
        SetRemoteDisplayWindow = 0xeb000007,
        SendMessage = 0xeb000008,
        GetResource = 0xeb000009,
        StartRemoteAssistance = 0xeb00000a,
        StartShowStudentToStudents = 0xeb00000b,
        KeepAlive = 0xeb00000c,
    }

    /// <summary>
    /// This enum is internal, so unlike the public uint enums here it needs no CLSCompliant(false).
    /// Its codes run from 0xae000001 to 0xae00000a, one apart.
    /// </summary>
    internal enum CommandBusResponse : uint
    {
        Synchronize = 0xae000001,
        UpdateResource = 0xae000002,
        Command = 0xae000003,
        UpdateStudent = 0xae000004,
        RemoveStudent = 0xae000005,
        StudentThumbnail = 0xae000006,
        UpdateMenus = 0xae000007,
        UpdateConsoleStatus = 0xae000008,
        AddStatusMessage = 0xae000009,
        SelectStudents = 0xae00000a,
    }

    /// <summary>
    /// Bits of a menu item's state as UpdateMenus reports it; they are the Win32 menu state bits
    /// MF_GRAYED (0x2) and MF_CHECKED (0x8), so a state of 3 reads as disabled.
    /// </summary>
    [CLSCompliant(false)]
    public enum WmsApiMenuItemState : uint
    {
        Disabled = 0x2,
        Checked = 0x8,
    }

    /// <summary>
    /// Sizes and event log codes shared by the pipe code.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// A request header holds three uint32: command, counter and total length.
        /// </summary>
        public const int BaseCommandHeaderSize = 3 * sizeof(uint);

        /// <summary>
        /// LogCodePipeDegraded starts at 1, so default(EventLogCodes), which is 0, names no member.
        /// </summary>
        public enum EventLogCodes
        {
            LogCodePipeDegraded = 1,
        }
    }
}
