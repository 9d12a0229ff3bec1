/*
 * Prints one tag through the TagPrintX ActiveX wrapper. It attaches console handlers for the
 * PrintComplete and Response events, selects the USB port, sets the form file from args[0] and the
 * tag data from args[1], then prints.
 */
using System;
using System.Windows.Forms;
using AxTagPrintXLib;

namespace AxTagPrintXExample
{
    /// <summary>
    /// Prints one tag through the TagPrintX control: AxTagPrintXExample.exe formFile tagData
    /// </summary>
    class Program
    {
        /// <summary>
        /// ActiveX controls need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            AxTagPrintX tagPrintX = new AxTagPrintX();
            tagPrintX.PrintComplete += (sender, e) => Console.WriteLine("PrintComplete: " + e.strResult);
            tagPrintX.Response += (sender, e) => Console.WriteLine("Response: " + e.strResponse);
            try
            {
                tagPrintX.setPrintPort("USB");
                // With fewer than two arguments, indexing args throws IndexOutOfRangeException,
                // which the catch below does not handle.
                tagPrintX.setFileName(args[0]);
                tagPrintX.setTagDts(args[1]);
                tagPrintX.TagPrint();
            }
            catch (AxHost.InvalidActiveXStateException ex)
            {
                Console.WriteLine("No TagPrintX control is attached: " + ex);
            }
        }
    }
}
