/*
 * Runs a loopback TCP server on port 50000 that forwards each received command to the native
 * tag-print functions and writes back one reply. InitServer handles connections one at a time: it
 * reads the request, selects the USB port, and passes the text to Execute. It then writes back the
 * native output text, the return code or an exception message, and closes the connection. Execute
 * relies on GetFunctionType to split "name;parameter" text, and sends text it cannot split to the
 * printer unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MyConsoleDotNet;
using System.Net;
using System.Net.Sockets;
namespace TagPrintXLib
{
    class Program
    {
        /// <summary>
        /// ReadLine keeps the console open after an exception escapes the server loop, for example
        /// when Start throws because port 50000 is already in use.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                
                InitServer();


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
             
             Console.ReadLine();
        }


        static void InitServer()
        {
            

            int port = 50000;
            // Loopback binding accepts connections only from this machine.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();


            // Connections are served strictly one after another; a second client waits in the
            // listener backlog until the current one is closed.
            while (true)
            {

                var client = listener.AcceptTcpClient();

                byte[] buffer = new byte[2048];
                string responseMessage = "";
                int returnCode = 0;


                try
                {
                    using (var stream = client.GetStream())
                    {
                        // Reads until nothing more is waiting, 2048 bytes at a time, and decodes the
                        // whole. A part of the command that is still on its way is not waited for.
                        var received = new MemoryStream();
                        do
                        {
                            int read = stream.Read(buffer, 0, buffer.Length);
                            received.Write(buffer, 0, read);
                        } while (stream.DataAvailable);
                        // Decoding the collected bytes as one block keeps a multibyte UTF-8
                        // character intact even when it was split between two reads.
                        string receivedMessage = Encoding.UTF8.GetString(received.ToArray());
                        // The capacity sizes the native output buffer: it holds a reply of up to 2047
                        // characters and the NUL.
                        StringBuilder responseBuilder = new StringBuilder(2048);
                        try
                        {
                            // A nonzero result throws from SetPrintPort, so the command itself is
                            // not executed and the reply is the error description.
                            returnCode = SetPrintPort("USB");
                            returnCode = Execute(receivedMessage, responseBuilder);
                            // Only TagPrint and ReadResponse write into the builder; for the other
                            // commands it stays empty.
                            if(responseBuilder.Length>0)
                            { 
                            responseMessage = string.Format("{0}", responseBuilder);
                            }
                            else
                            {
                                // Reached only with returnCode 0, because Execute throws on any
                                // other value, so the client receives the text "0".
                                responseMessage = string.Format("{0}", returnCode);
                            }
                        }
                        catch (Exception e)
                        {
                            // The reply becomes either a description from GetResultTypeDescription
                            // or a runtime message, such as the one for a missing library.
                            responseMessage = e.Message ?? "";
                        }
                        finally
                        {
                            // Runs whether the command succeeded or threw, so every connection
                            // that reached this point gets a reply written.
                            byte[] messageBytes = Encoding.UTF8.GetBytes(responseMessage);
                            stream.Write(messageBytes, 0, messageBytes.Length);
                        }
                    }
                }
                catch (IOException)
                {
                    // The client reset or closed its connection; the server goes on to the next one.
                }
                // Also reached after an IOException, because that catch swallows it. Any other
                // exception type thrown outside the inner handler ends the loop and is printed by
                // Main.
                client.Close();
            }
        }

        static int SetPrintPort(string strPrintPort)
        {
            int returnCode = WrapperTagPrintX.setPrintPort(strPrintPort);

            if (returnCode != 0)
            {
                throw new Exception(WrapperTagPrintX.GetResultTypeDescription(returnCode));
            }
            return returnCode;
        }


        /// <summary>
        /// Dispatches on the text before the first ';'. For example, "setFileName;form1" calls
        /// setFileName("form1"), and "TagPrint;" fills responseBuilder. Text with no ';', including
        /// a bare "TagPrint", leaves Name null; null matches no case, so the whole original text
        /// goes to SendStr, as does any unknown name.
        /// </summary>
        static int Execute(string receivedMessage, StringBuilder responseBuilder)
        {
            Signature signature = GetFunctionType(receivedMessage);
            int returnCode;
            switch (signature.Name)
            {
                case "setFileName":
                    returnCode = WrapperTagPrintX.setFileName(signature.Parameter);
                    break;
                case "setTagDts":
                    returnCode = WrapperTagPrintX.setTagDts(signature.Parameter);
                    break;
                case "TagPrint":
                    returnCode = WrapperTagPrintX.TagPrint(responseBuilder);
                    break;
                case "ReadResponse":
                    returnCode = WrapperTagPrintX.ReadResponse(responseBuilder);
                    break;
                default:
                    returnCode = WrapperTagPrintX.SendStr(receivedMessage);
                    break;
            }
            if (returnCode != 0)
            {
                throw new Exception(WrapperTagPrintX.GetResultTypeDescription(returnCode));
            }
            return returnCode;
        }

        private static Signature GetFunctionType(string receivedMessage)
        {
            Signature signature = new Signature();
            // The first group is lazy, so the split happens at the first ';'. For "setTagDts;a;b",
            // Name is "setTagDts" and Parameter is "a;b".
            Regex functionSyntaxPattern = new Regex(@"(.*?);(.*)");
            // Because '.' does not match '\n', Parameter ends at the first line break, so
            // "setTagDts;a\nb" gives Parameter "a". Name may also start after a line break.
            Match functionSyntaxMatcher = functionSyntaxPattern.Match(receivedMessage);
            try
            {
                // Both throws are caught by the empty catch below, so empty, whitespace-only or
                // ';'-less input returns a Signature whose Name and Parameter are null instead of
                // raising an error.
                if (string.IsNullOrWhiteSpace(receivedMessage)) { throw new ArgumentNullException(); }
                if (!functionSyntaxMatcher.Success) { throw new ArgumentException(); }
                signature.Name = functionSyntaxMatcher.Groups[1].Value;
                signature.Parameter = functionSyntaxMatcher.Groups[2].Value;
            }
            catch
            {
            }

            return signature;
        }
    }
    /// <summary>
    /// Both properties stay null when the message could not be split.
    /// </summary>
    class Signature
    {
        public string Name { get; set; }
        public string Parameter { get; set; }
    }
}
