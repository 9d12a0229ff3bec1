/*
 * Declares the managed entry points of a native tag-printing library and turns the integer codes
 * those entry points return into readable text. Each extern method binds by exact export name with
 * the cdecl calling convention, takes strings or a StringBuilder, and returns an int. Callers in
 * this program treat that int as 0 for success and otherwise as a ResultType code.
 * GetResultTypeDescription is the only managed logic here: it maps such a code to a short message,
 * which Program throws as exception text.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace MyConsoleDotNet
{
    /// <summary>
    /// Static holder: its members are the P/Invoke declarations, the code table and that table's
    /// lookup.
    /// </summary>
    static class WrapperTagPrintX
    {
        /// <summary>
        /// The runtime locates this library through its DLL search when the first extern method is
        /// called; if it cannot be found, that call throws DllNotFoundException instead of
        /// returning a code.
        /// </summary>
        public const string TAGPRINT_DLL_NAME = "TagPrint_DLL.dll";
    
        //--- 포트 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setPrintIP")]
        static extern internal int setPrintIP(string strIP);

        /// <summary>
        /// Program passes "USB" here before every command and throws when the result is not 0.
        /// </summary>
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setPrintPort")]
        static extern internal int setPrintPort(string strPrintPort);

        //--- 폼파일 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setFileName")]
        static extern internal int setFileName(string strFileName);

        /// <summary>
        /// No CharSet is given on these declarations, so string arguments are marshaled with the
        /// default ANSI conversion as null-terminated narrow strings.
        /// </summary>
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SendForm")]
        static extern internal int SendForm(string strFormData);

        //--- 데이터 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setTagDts")]
        static extern internal int setTagDts(string strTagData);

        //--- 출력 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "TagPrint")]
        static extern internal int TagPrint([MarshalAs(UnmanagedType.LPStr)]StringBuilder strResult);

        //--- 통신 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SendStr")]
        static extern internal int SendStr(string strSend);

        /// <summary>
        /// As with TagPrint, the native side writes into a buffer sized by the builder's capacity,
        /// and the text up to the first NUL is copied back into the builder when the call returns.
        /// </summary>
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReadResponse")]
        static extern internal int ReadResponse([MarshalAs(UnmanagedType.LPStr)]StringBuilder sResponse);

        //--- 기타 ---//
        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetUp")]
        static extern internal int SetUp();

        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearForm")]
        static extern internal int ClearForm();

        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsOpened")]
        static extern internal int IsOpened();

        [DllImport(TAGPRINT_DLL_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClosePort")]
        static extern internal int ClosePort();

        #region '** 출력결과 코드
        /// <summary>
        /// 출력 결과 코드
        /// </summary>
        public enum ResultType : Int16
        {
            /// <summary>
            /// Values are explicit only at the start of each group, and the members after them
            /// count up by one. The codes therefore run 0 to 11, 20 to 22, 50, 60, 101 to 107 and
            /// 201 to 203.
            /// </summary>
            ERR_Success = 0,
            ERR_PaperOut = 1,
            /// <summary>
            /// Implicit value 2, one past ERR_PaperOut. Inserting a member above it would shift
            /// every later value in the group, and GetResultTypeDescription would then describe
            /// different numbers.
            /// </summary>
            ERR_PaperJam,
            ERR_RibbonOut,
            ERR_HeadOpen,
            ERR_RewinderFull,
            ERR_MemoryFull,
            ERR_FileNotFound,
            ERR_FilenameDuplicate,
            ERR_SyntaxError,
            ERR_CutterJam,
            /// <summary>
            /// Value 11, the last of the first group; 12 to 19 have no member and are described as
            /// "Unknown".
            /// </summary>
            ERR_CFCardError,

            ERR_Paused = 20,
            /// <summary>
            /// ERR_SETMode is 21 and ERR_KBDMode is 22.
            /// </summary>
            ERR_SETMode,
            ERR_KBDMode,

            ERR_Printing = 50,

            ERR_DataProcess = 60,

            ERR_Timeout = 101,
            /// <summary>
            /// Counting on from ERR_Timeout = 101, ERR_PortClosed is 102 and ERR_FormFileNotFound
            /// is 103, and so on up to ERR_RfidEncoding at 107.
            /// </summary>
            ERR_PortClosed,
            ERR_FormFileNotFound,
            ERR_CanceledByUser,
            ERR_Etc,
            ERR_OKAfterErr,
            ERR_RfidEncoding,

            ERR_UnRecorgnizeFW = 201,
            /// <summary>
            /// ERR_CommWriteFail is 202 and ERR_CommNoResponse is 203.
            /// </summary>
            ERR_CommWriteFail,
            ERR_CommNoResponse
        }

        /// <summary>
        /// Takes an int because the native calls return int. Each case casts the Int16-backed enum
        /// member to int for the comparison, so a code of 102 matches ERR_PortClosed and gives
        /// "Connection Fail".
        /// </summary>
        public static string GetResultTypeDescription(int errCode)
        {
            string errDesc = "";
            switch (errCode)
            {
                // Program looks up descriptions only for nonzero results, so this case is not
                // reached from there.
                case (int)WrapperTagPrintX.ResultType.ERR_Success:
                    errDesc = "OK";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_PaperOut:
                    errDesc = "Paper Out";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_PaperJam:
                    errDesc = "Paper jam or missing gap";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_RibbonOut:
                    errDesc = "Ribbon out";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_HeadOpen:
                    errDesc = "Head is opened";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_RewinderFull:
                    errDesc = "Reqinder full";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_MemoryFull:
                    errDesc = "Memory is full";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_FileNotFound:
                    errDesc = "filenane can not be found";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_FilenameDuplicate:
                    errDesc = "Filename duplicate";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_SyntaxError:
                    errDesc = "Syntax error";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_CutterJam:
                    errDesc = "Cutter JAM";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_CFCardError:
                    errDesc = "CF Card not found";
                    break;

                case (int)WrapperTagPrintX.ResultType.ERR_Paused:
                    errDesc = "Paused";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_SETMode:
                    errDesc = "In Setting Mode";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_KBDMode:
                    errDesc = "In Keyboard Mode";
                    break;

                case (int)WrapperTagPrintX.ResultType.ERR_Printing:
                    errDesc = "Printer is printing";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_DataProcess:
                    errDesc = "Data in process";

                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_Timeout:
                    errDesc = "Timeout";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_PortClosed:
                    errDesc = "Connection Fail";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_FormFileNotFound:
                    errDesc = "FormFile not found";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_CanceledByUser:
                    errDesc = "Canceled by user";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_Etc:
                    // Some descriptions are in Korean. Program carries them to the TCP client
                    // inside the exception message and encodes them as UTF-8.
                    errDesc = "기타오류";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_OKAfterErr:
                    errDesc = "정상출력 후 일시적인 통신장애";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_RfidEncoding:
                    errDesc = "RFID Encoding FAIL";
                    break;

                case (int)WrapperTagPrintX.ResultType.ERR_UnRecorgnizeFW:
                    errDesc = "Firmware 버전확인 실패";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_CommWriteFail:
                    errDesc = "데이터 전송 에러";
                    break;
                case (int)WrapperTagPrintX.ResultType.ERR_CommNoResponse:
                    errDesc = "명령 수행 응답 수신 실패";
                    break;

                // Codes with no enum member land here, for example 12, 108, 204 or any negative
                // value.
                default:
                    errDesc = "Unknown";
                    break;
            }

            return errDesc;
        }
        #endregion

    }
}
