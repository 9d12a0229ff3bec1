// Stand-in for the interop assembly that the TagPrintX ActiveX control's type library gives on
// Windows. It holds only the two interfaces that AxTagPrintXLib uses, written from their callers;
// no control implements them here.
namespace TagPrintXLib
{
    using System;

    public interface _DTagPrintX
    {
        void AboutBox();
        void setPrintIP(string strPrintIP);
        void setPrintPort(string strPrintPort);
        void setReturnPort();
        void setPrintID(string strPrintID);
        string getPrintID();
        void setFileName(string strFileName);
        void setTagDts(string strTagDts);
        void setTagCount(string strTagCount);
        void TagPrint();
        void SendStr(string strSend);
        void setInitStr(string strInit);
        void SetUp();
        void Firmware();
        void SendFile(string strFilePath);
        void SendBuffer(object pBuf, int count);
        string TagPrintW(short dwWaitTime);
        string SendStrW(short dwWaitTime);
        string ReadResponse();
        void SendForm(string sFormData);
        void SetMetalMode(short m_iMode);
        void ClearForm();
        void ClosePort();
    }

    public interface _DTagPrintXEvents
    {
        void PrintComplete(ref String strResult);
        void Test1(ref String strTest1);
        void Test2(ref String strTest2);
        void Response(ref String strResponse);
    }
}
