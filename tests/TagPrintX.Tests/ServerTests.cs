/*
 * Runs the built server as a child process and checks its TCP command protocol end to end. A
 * command is either "name;argument" or raw text. Each connection sends one command and reads one
 * reply until the server closes it. Raw data lands in the file named by TAGPRINT_USB. xUnit builds
 * a new ServerTests instance per test, so the constructor and Dispose give each test its own
 * folder, printer file and process. WrapperTagPrintXTests checks the result-code lookup without a
 * server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MyConsoleDotNet;
using Xunit;

namespace TagPrintX.Tests
{
    /// <summary>
    /// Starts the built MyConsoleDotNet.exe under Mono, its printer file in a new folder, and
    /// talks to it over TCP as a client does; the server is stopped after each test.
    /// </summary>
    public class ServerTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string printerFile;
        readonly Process server;

        public ServerTests()
        {
            Directory.CreateDirectory(folder);
            printerFile = Path.Combine(folder, "printer.prn");
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyConsoleDotNet.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // The server is expected to write printer output to this path, so tests read what was
            // printed from a plain file.
            start.EnvironmentVariables["TAGPRINT_USB"] = printerFile;
            server = Process.Start(start);
        }

        public void Dispose()
        {
            // Killing and then waiting ensures the process has exited before its working folder is
            // deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

        string Send(string command)
        {
            // Retries while the server may not be listening yet. The first 50 SocketExceptions are
            // caught, with 200 ms pauses between them, about 10 s in all. At attempt 50 the filter
            // is false, so the next exception escapes.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", 50000))
                    {
                        client.ReceiveTimeout = 10000;
                        byte[] bytes = Encoding.UTF8.GetBytes(command);
                        client.GetStream().Write(bytes, 0, bytes.Length);
                        // ReadToEnd returns only when the server closes the connection, so the
                        // whole reply is taken at once. The 10 s ReceiveTimeout bounds a server
                        // that never closes.
                        return new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
                    }
                }
                catch (SocketException) when (attempt < 50)
                {
                    Thread.Sleep(200);
                }
            }
        }

        [Fact]
        public void TagPrint_SendsTheFormThenTagDataHoldingASemicolon()
        {
            string form = Path.Combine(folder, "form.txt");
            File.WriteAllText(form, "FORM\n");

            Assert.Equal("0", Send("setFileName;" + form));
            // The argument is everything after the first semicolon, so "A;B" stays whole, as the
            // printed "FORM\nA;B" shows.
            Assert.Equal("0", Send("setTagDts;A;B"));
            Assert.Equal("0", Send("TagPrint;"));
            Assert.Equal("FORM\nA;B", File.ReadAllText(printerFile));
        }

        [Fact]
        public void ReadResponse_AnswersALongReplyWhole()
        {
            string reply = new string('R', 50);
            // The reply is read from a file beside the printer file with a .reply suffix. At 50
            // characters it checks that the reply is answered whole.
            File.WriteAllText(printerFile + ".reply", reply);

            Assert.Equal(reply, Send("ReadResponse;"));
        }

        [Fact]
        public void UnknownNameOrNoSemicolon_GoesRawToThePrinter()
        {
            Assert.Equal("0", Send("RAW"));
            Assert.Equal("0", Send("unknown;x"));
            // Printer writes append, so both commands land in order with nothing between them.
            Assert.Equal("RAWunknown;x", File.ReadAllText(printerFile));
        }

        [Fact]
        public void CommandLongerThanOneRead_ReachesThePrinterWhole()
        {
            // The test relies on 3000 bytes needing more than one server read, so the pieces must
            // be joined.
            string data = new string('x', 3000);

            Assert.Equal("0", Send(data));
            Assert.Equal(data, File.ReadAllText(printerFile));
        }

        [Fact]
        public void ClientResetBeforeItsCommand_LeavesTheServerServing()
        {
            Send("RAW");
            // A linger of zero with Close(0) sends a TCP reset instead of a normal close, before
            // any command is sent. The following Send shows the server still answers.
            var reset = new TcpClient("127.0.0.1", 50000) { LingerState = new LingerOption(true, 0) };
            reset.Client.Close(0);

            Assert.Equal("0", Send("RAW"));
        }

        [Fact]
        public void TagPrint_WithAMissingFormFile_AnswersItsDescription()
        {
            Send("setFileName;" + Path.Combine(folder, "missing.txt"));

            // A failure answers with a text description instead of "0".
            Assert.Equal("FormFile not found", Send("TagPrint;"));
        }

        [Fact]
        public void PrinterFileThatCannotBeOpened_AnswersConnectionFail()
        {
            // A directory at the printer path makes opening it as a file fail, which the server
            // answers with "Connection Fail".
            Directory.CreateDirectory(printerFile);

            Assert.Equal("Connection Fail", Send("RAW"));
        }
    }

    public class WrapperTagPrintXTests
    {
        [Fact]
        public void GetResultTypeDescription_NamesKnownCodesAndGaps()
        {
            // Known codes map to their text, and a gap in the codes, such as 12, gives "Unknown".
            Assert.Equal("OK", WrapperTagPrintX.GetResultTypeDescription(0));
            Assert.Equal("Canceled by user", WrapperTagPrintX.GetResultTypeDescription(104));
            Assert.Equal("Unknown", WrapperTagPrintX.GetResultTypeDescription(12));
        }
    }
}
