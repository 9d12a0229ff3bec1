/*
 * Turns TagPrintX COM event callbacks into events on the owning AxTagPrintX wrapper. Each callback
 * wraps its by-ref string in an event-args object, has the parent raise the matching event with
 * the parent as sender, and then copies the string back, so a handler can change the value the
 * caller receives.
 */
namespace AxTagPrintXLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    ///		Class handles all event sinking for the
    ///		TagPrintXEvents event set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxTagPrintXEventMulticaster : TagPrintXLib._DTagPrintXEvents
    {
        /// <summary>
        /// Set only by the constructor, and every callback depends on it.
        /// </summary>
        private AxTagPrintX parent;
    
        public AxTagPrintXEventMulticaster(AxTagPrintX parent) 
        {
            this.parent = parent;
        }

        public virtual void PrintComplete(ref String strResult)
        {
            _DTagPrintXEvents_PrintCompleteEvent e = new _DTagPrintXEvents_PrintCompleteEvent(strResult);
            this.parent.RaiseOnPrintComplete(this.parent, e);
            // This copy-back must follow the raise, or handler edits to e.strResult are lost.
            strResult = e.strResult;
        }
        
        public virtual void Test1(ref String strTest1)
        {
            _DTagPrintXEvents_Test1Event e = new _DTagPrintXEvents_Test1Event(strTest1);
            this.parent.RaiseOnTest1(this.parent, e);
            strTest1 = e.strTest1;
        }
        
        public virtual void Test2(ref String strTest2)
        {
            _DTagPrintXEvents_Test2Event e = new _DTagPrintXEvents_Test2Event(strTest2);
            this.parent.RaiseOnTest2(this.parent, e);
            strTest2 = e.strTest2;
        }
        
        public virtual void Response(ref String strResponse)
        {
            _DTagPrintXEvents_ResponseEvent e = new _DTagPrintXEvents_ResponseEvent(strResponse);
            this.parent.RaiseOnResponse(this.parent, e);
            strResponse = e.strResponse;
        }
    }
}
