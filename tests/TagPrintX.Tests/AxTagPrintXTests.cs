/*
 * Checks AxTagPrintX from the outside without a live control. Calls pushed into an
 * AxTagPrintXEventMulticaster that was built on a control must reach that control's handlers, in
 * order and with the control as sender. A method call made before any control is attached must
 * throw.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AxTagPrintXLib;
using Xunit;

namespace TagPrintX.Tests
{
    /// <summary>
    /// Mono has no ActiveX: no control is attached, and the events are raised through the sink
    /// that the control's connection point would call.
    /// </summary>
    public class AxTagPrintXTests
    {
        [Fact]
        public void Events_ReachTheirHandlersWithTheControlAsSender()
        {
            var control = new AxTagPrintX();
            // The sink is built on the control, so each call it receives must surface as that
            // control's event.
            var sink = new AxTagPrintXEventMulticaster(control);
            var seen = new List<string>();
            control.PrintComplete += (sender, e) => { Assert.Same(control, sender); seen.Add(e.strResult); };
            control.Test1 += (sender, e) => { Assert.Same(control, sender); seen.Add(e.strTest1); };
            control.Test2 += (sender, e) => { Assert.Same(control, sender); seen.Add(e.strTest2); };
            _DTagPrintXEvents_ResponseEventHandler response = (sender, e) =>
            {
                Assert.Same(control, sender);
                seen.Add(e.strResponse);
                // Changing the argument here must flow back to the caller's ref variable, which
                // the later assertion on reply checks.
                e.strResponse = "handled";
            };
            control.Response += response;

            string result = "done", test1 = "one", test2 = "two", reply = "reply";
            sink.PrintComplete(ref result);
            sink.Test1(ref test1);
            sink.Test2(ref test2);
            sink.Response(ref reply);
            Assert.Equal(new[] { "done", "one", "two", "reply" }, seen);
            Assert.Equal("handled", reply);

            // After this handler is removed, a further Response call must reach no handler, so the
            // count stays at four.
            control.Response -= response;
            sink.Response(ref reply);
            Assert.Equal(4, seen.Count);
        }

        [Fact]
        public void Methods_WithNoControlAttached_ThrowNamingTheMethod()
        {
            var control = new AxTagPrintX();

            // With no control attached the call must fail with InvalidActiveXStateException, and
            // the exception's text must name TagPrint.
            var ex = Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.TagPrint());
            Assert.Contains("TagPrint", ex.ToString());
        }
    }
}
