/*
 * Wraps a COM control with a fixed CLSID so a Windows Forms application can host it and call it
 * like a .NET control. AxHost creates the COM object, AttachInterfaces casts it into the ocx
 * field, and every public method forwards its arguments unchanged to ocx after checking that ocx
 * is set. For events, CreateSink connects an AxTagPrintXEventMulticaster built around this wrapper
 * to the control's _DTagPrintXEvents connection point. The internal RaiseOn methods hand each
 * event, with its single string wrapped in a small argument class, to the handlers added through
 * the four public events.
 */
namespace AxTagPrintXLib {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Marks PrintComplete as the event the Windows Forms designer wires up by default, and gives
    /// AxHost the same CLSID that the constructor passes to the base class.
    /// </summary>
    [DefaultEvent("PrintComplete")]
    [AxHost.ClsidAttribute("{42575d0b-c9fc-4ca7-babc-749803f00d90}")]
    [DesignTimeVisible(true)]
    public class AxTagPrintX : AxHost {
        /// <summary>
        /// Typed view of the hosted COM object. It stays null until AttachInterfaces succeeds, and
        /// every forwarding method tests it first.
        /// </summary>
        private TagPrintXLib._DTagPrintX ocx;

        /// <summary>
        /// Sink object handed to the connection point in CreateSink; it is constructed with a
        /// reference to this wrapper.
        /// </summary>
        private AxTagPrintXEventMulticaster eventMulticaster;

        /// <summary>
        /// Handle for the event connection, used by DetachSink to disconnect. It stays null if
        /// CreateSink failed before assigning it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Backing delegate for PrintComplete. Null means no subscribers, and it is only changed by
        /// the compare-and-swap loops in the event accessors.
        /// </summary>
        private _DTagPrintXEvents_PrintCompleteEventHandler PrintCompleteEvent;

        private _DTagPrintXEvents_Test1EventHandler Test1Event;

        private _DTagPrintXEvents_Test2EventHandler Test2Event;

        private _DTagPrintXEvents_ResponseEventHandler ResponseEvent;

        public AxTagPrintX() : 
                base("42575d0b-c9fc-4ca7-babc-749803f00d90") {
            // Registers AboutBox so AxHost can show the control's About dialog, for example from
            // the designer.
            SetAboutBoxDelegate(new AboutBoxDelegate(this.AboutBox));
        }

        public event _DTagPrintXEvents_PrintCompleteEventHandler PrintComplete {
            // Adds a handler without a lock: build a combined delegate from a snapshot, then store
            // it only if the field still holds that snapshot. Example: if threads A and B both
            // read null and A stores its handler first, B's CompareExchange returns A's delegate,
            // which is not B's snapshot, so B loops and combines onto A's delegate and neither
            // handler is lost.
            add {
                _DTagPrintXEvents_PrintCompleteEventHandler current = PrintCompleteEvent;
                _DTagPrintXEvents_PrintCompleteEventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_PrintCompleteEventHandler updated = ((_DTagPrintXEvents_PrintCompleteEventHandler)(System.Delegate.Combine(expected, value)));
                    // CompareExchange returns the value the field held before the call, and the
                    // loop ends only when that equals the snapshot, meaning the swap actually
                    // happened.
                    current = System.Threading.Interlocked.CompareExchange(ref PrintCompleteEvent, updated, expected);
                }
                    while ((current != expected));
            }
            // Delegate.Remove drops the last matching occurrence of value. If value was never
            // added, the result equals the snapshot and the field is unchanged; removing the only
            // handler leaves the field null.
            remove {
                _DTagPrintXEvents_PrintCompleteEventHandler current = PrintCompleteEvent;
                _DTagPrintXEvents_PrintCompleteEventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_PrintCompleteEventHandler updated = ((_DTagPrintXEvents_PrintCompleteEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref PrintCompleteEvent, updated, expected);
                }
                    while ((current != expected));
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as PrintComplete, applied to the Test1Event field.
        /// </summary>
        public event _DTagPrintXEvents_Test1EventHandler Test1 {
            add {
                _DTagPrintXEvents_Test1EventHandler current = Test1Event;
                _DTagPrintXEvents_Test1EventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_Test1EventHandler updated = ((_DTagPrintXEvents_Test1EventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref Test1Event, updated, expected);
                }
                    while ((current != expected));
            }
            remove {
                _DTagPrintXEvents_Test1EventHandler current = Test1Event;
                _DTagPrintXEvents_Test1EventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_Test1EventHandler updated = ((_DTagPrintXEvents_Test1EventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref Test1Event, updated, expected);
                }
                    while ((current != expected));
            }
        }

        /// <summary>
        /// Same lock-free pattern, applied to the Test2Event field.
        /// </summary>
        public event _DTagPrintXEvents_Test2EventHandler Test2 {
            add {
                _DTagPrintXEvents_Test2EventHandler current = Test2Event;
                _DTagPrintXEvents_Test2EventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_Test2EventHandler updated = ((_DTagPrintXEvents_Test2EventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref Test2Event, updated, expected);
                }
                    while ((current != expected));
            }
            remove {
                _DTagPrintXEvents_Test2EventHandler current = Test2Event;
                _DTagPrintXEvents_Test2EventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_Test2EventHandler updated = ((_DTagPrintXEvents_Test2EventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref Test2Event, updated, expected);
                }
                    while ((current != expected));
            }
        }

        /// <summary>
        /// Same lock-free pattern, applied to ResponseEvent.
        /// </summary>
        public event _DTagPrintXEvents_ResponseEventHandler Response {
            add {
                _DTagPrintXEvents_ResponseEventHandler current = ResponseEvent;
                _DTagPrintXEvents_ResponseEventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_ResponseEventHandler updated = ((_DTagPrintXEvents_ResponseEventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref ResponseEvent, updated, expected);
                }
                    while ((current != expected));
            }
            remove {
                _DTagPrintXEvents_ResponseEventHandler current = ResponseEvent;
                _DTagPrintXEvents_ResponseEventHandler expected;
                do {
                    expected = current;
                    _DTagPrintXEvents_ResponseEventHandler updated = ((_DTagPrintXEvents_ResponseEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref ResponseEvent, updated, expected);
                }
                    while ((current != expected));
            }
        }

        /// <summary>
        /// Every forwarding method follows this shape: if the COM object was never attached, it
        /// throws InvalidActiveXStateException naming the method with MethodInvoke as the kind;
        /// otherwise it calls the same-named method on ocx.
        /// </summary>
        public virtual void AboutBox() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.AboutBox();
        }

        /// <summary>
        /// The address string goes to the control exactly as given; nothing here checks its format.
        /// </summary>
        public virtual void setPrintIP(string strPrintIP) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setPrintIP", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setPrintIP(strPrintIP);
        }

        public virtual void setPrintPort(string strPrintPort) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setPrintPort", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setPrintPort(strPrintPort);
        }

        /// <summary>
        /// Takes no arguments; whatever setting it makes is decided inside the control.
        /// </summary>
        public virtual void setReturnPort() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setReturnPort", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setReturnPort();
        }

        public virtual void setPrintID(string strPrintID) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setPrintID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setPrintID(strPrintID);
        }

        /// <summary>
        /// Returns the control's string unchanged, with no null or empty check on this side.
        /// </summary>
        public virtual string getPrintID() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("getPrintID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.getPrintID();
        }

        public virtual void setFileName(string strFileName) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setFileName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setFileName(strFileName);
        }

        public virtual void setTagDts(string strTagDts) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setTagDts", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setTagDts(strTagDts);
        }

        /// <summary>
        /// The count travels as a string, so setTagCount("10") hands the text "10" to the control
        /// without any parsing here.
        /// </summary>
        public virtual void setTagCount(string strTagCount) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setTagCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setTagCount(strTagCount);
        }

        public virtual void TagPrint() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("TagPrint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.TagPrint();
        }

        public virtual void SendStr(string strSend) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendStr", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SendStr(strSend);
        }

        public virtual void setInitStr(string strInit) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("setInitStr", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.setInitStr(strInit);
        }

        public virtual void SetUp() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetUp", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetUp();
        }

        public virtual void Firmware() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("Firmware", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Firmware();
        }

        public virtual void SendFile(string strFilePath) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SendFile(strFilePath);
        }

        /// <summary>
        /// The object is marshalled to COM as a VARIANT, and count is passed unchanged with no
        /// check against the buffer's real length.
        /// </summary>
        public virtual void SendBuffer(object pBuf, int count) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendBuffer", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SendBuffer(pBuf, count);
        }

        /// <summary>
        /// dwWaitTime is a 16-bit short, so only values from -32768 to 32767 can be passed. The
        /// control's string result is returned as is.
        /// </summary>
        public virtual string TagPrintW(short dwWaitTime) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("TagPrintW", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.TagPrintW(dwWaitTime);
        }

        /// <summary>
        /// Takes a wait value but no text. Any string to send has to reach the control through
        /// other calls.
        /// </summary>
        public virtual string SendStrW(short dwWaitTime) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendStrW", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.SendStrW(dwWaitTime);
        }

        /// <summary>
        /// Returns the control's string directly; this wrapper keeps no copy of earlier responses.
        /// </summary>
        public virtual string ReadResponse() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ReadResponse", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.ReadResponse();
        }

        public virtual void SendForm(string sFormData) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SendForm", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SendForm(sFormData);
        }

        /// <summary>
        /// The short mode value is forwarded without range checking.
        /// </summary>
        public virtual void SetMetalMode(short m_iMode) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SetMetalMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetMetalMode(m_iMode);
        }

        public virtual void ClearForm() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ClearForm", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ClearForm();
        }

        public virtual void ClosePort() {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ClosePort", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ClosePort();
        }

        /// <summary>
        /// AxHost calls this to start receiving events. If either step throws, the exception is
        /// absorbed, so cookie may stay null and no events arrive.
        /// </summary>
        protected override void CreateSink() {
            try {
                eventMulticaster = new AxTagPrintXEventMulticaster(this);
                // Subscribes eventMulticaster to the _DTagPrintXEvents source interface of ocx.
                // This only works once ocx has been attached.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(TagPrintXLib._DTagPrintXEvents));
            }
            catch (System.Exception e) {
            }
        }

        /// <summary>
        /// Ends the event subscription when AxHost detaches the control. Any exception, including
        /// one from a null cookie, is absorbed so detaching continues.
        /// </summary>
        protected override void DetachSink() {
            try {
                cookie.Disconnect();
            }
            catch (System.Exception e) {
            }
        }

        /// <summary>
        /// AxHost calls this once the COM object exists. The cast asks the object for the
        /// _DTagPrintX interface; if that fails, ocx stays null and every forwarding method throws
        /// InvalidActiveXStateException.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                ocx = ((TagPrintXLib._DTagPrintX)(this.GetOcx()));
            }
            catch (System.Exception e) {
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can fire it. The sender and argument object are
        /// passed through unchanged, and nothing happens when no handler is subscribed.
        /// </summary>
        internal void RaiseOnPrintComplete(object sender, _DTagPrintXEvents_PrintCompleteEvent e) {
            if ((PrintCompleteEvent != null)) {
                PrintCompleteEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires Test1 in the same way; a null field means there are no subscribers.
        /// </summary>
        internal void RaiseOnTest1(object sender, _DTagPrintXEvents_Test1Event e) {
            if ((Test1Event != null)) {
                Test1Event(sender, e);
            }
        }

        /// <summary>
        /// Fires Test2 in the same way.
        /// </summary>
        internal void RaiseOnTest2(object sender, _DTagPrintXEvents_Test2Event e) {
            if ((Test2Event != null)) {
                Test2Event(sender, e);
            }
        }

        /// <summary>
        /// Fires Response in the same way, passing the argument object through untouched.
        /// </summary>
        internal void RaiseOnResponse(object sender, _DTagPrintXEvents_ResponseEvent e) {
            if ((ResponseEvent != null)) {
                ResponseEvent(sender, e);
            }
        }
    }

    /// <summary>
    /// The four handler types all take the sender plus one argument object whose only field is a
    /// string.
    /// </summary>
    public delegate void _DTagPrintXEvents_PrintCompleteEventHandler(object sender, _DTagPrintXEvents_PrintCompleteEvent e);

    public delegate void _DTagPrintXEvents_Test1EventHandler(object sender, _DTagPrintXEvents_Test1Event e);

    public delegate void _DTagPrintXEvents_Test2EventHandler(object sender, _DTagPrintXEvents_Test2Event e);

    public delegate void _DTagPrintXEvents_ResponseEventHandler(object sender, _DTagPrintXEvents_ResponseEvent e);

    /// <summary>
    /// Carries the result string of PrintComplete in a public, writable field. A null string is
    /// stored as is.
    /// </summary>
    public class _DTagPrintXEvents_PrintCompleteEvent {

        public string strResult;

        public _DTagPrintXEvents_PrintCompleteEvent(string strResult) {
            this.strResult = strResult;
        }
    }

    /// <summary>
    /// Holds the single string delivered with Test1.
    /// </summary>
    public class _DTagPrintXEvents_Test1Event {

        public string strTest1;

        public _DTagPrintXEvents_Test1Event(string strTest1) {
            this.strTest1 = strTest1;
        }
    }

    /// <summary>
    /// Holds the single string delivered with Test2.
    /// </summary>
    public class _DTagPrintXEvents_Test2Event {

        public string strTest2;

        public _DTagPrintXEvents_Test2Event(string strTest2) {
            this.strTest2 = strTest2;
        }
    }

    /// <summary>
    /// Holds the string delivered with Response, without copying or validating it.
    /// </summary>
    public class _DTagPrintXEvents_ResponseEvent {

        public string strResponse;

        public _DTagPrintXEvents_ResponseEvent(string strResponse) {
            this.strResponse = strResponse;
        }
    }
}
