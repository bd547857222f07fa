using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections;
using Soldemex.Util;
using Soldemex.Util.EventProcessing.WeakEvents;

namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// This class should be used whenever .NET code wishes to listen
    /// to events flowing out from SOLDEMEX.
    ///
    /// Just a note:
    /// If we have subscribed to events via e.g.
    /// MNWrapper.RegisterEvent(eventNum1), we should unregister
    /// those events via MNWrapper.UnRegisterEvent(eventNum1).
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static class NativeEventDispatcher {
        /// <summary>
        /// Delegate interface used for calling native code -> .NET
        /// </summary>
        private delegate void DispatchEventDelegate(int eventNumber, SoldemexPointer pardesptr);

        /// <summary>
        /// Register SOLDEMEX's callback.
        /// </summary>
        /// <param name="eventDispatcherDelegate"></param>
        [DllImport("napaapi", EntryPoint = "dotnet_RegisterMainEventHandlerDelegate")]
        private static extern void RegisterNativeCallback(
                DispatchEventDelegate eventDispatcherDelegate);

        /// <summary>
        /// Delegate interface used for calling native code -> .NET
        /// </summary>
        private unsafe delegate void NativeConsoleWriterDelegate(sbyte* text, int listclass);

        /// <summary>
        /// Register SOLDEMEX's console writer callback
        /// </summary>
        /// <param name="consoleWriterDelegate"></param>
        [DllImport("napaapi", EntryPoint = "SoldemexRegisterConsoleWriterCallback")]
        private static extern void RegisterNativeConsoleWriterCallback(NativeConsoleWriterDelegate consoleWriterDelegate);

        /// <summary>
        /// Delegate interface used for calling native code -> .NET
        /// </summary>
        private unsafe delegate void NativeErrorDelegate(int level, int errcode, sbyte* funcname, sbyte* info);

        /// <summary>
        /// Register SOLDEMEX's error callback
        /// </summary>
        /// <param name="errorListenerDelegate"></param>
        [DllImport("napaapi", EntryPoint = "SoldemexRegisterErrorListenerCallback")]
        private static extern void RegisterNativeErrorListenerCallback(NativeErrorDelegate errorListenerDelegate);

        /// <summary>
        /// Static constructor: Set up hook to native code
        /// </summary>
        unsafe static NativeEventDispatcher() {
            //Store the delegates in order to prevent them
            //from being garbage collected
            g_ReferenceToDelegateToKeepItFromBeingGarbageCollected = DispatchEvent;
            // All three delegates live in static readonly fields. Native code keeps only raw
            // function pointers, and if a delegate were collected, a later callback would jump
            // into freed memory.
            g_consoleWriter = WriteToConsole;
            // These fields are set before any Register call, so the native side never receives a
            // delegate that is not yet rooted.
            g_errorCaptor = CaptureError;

            //Register SOLDEMEX's callback
            RegisterNativeCallback(g_ReferenceToDelegateToKeepItFromBeingGarbageCollected);

            //Register SOLDEMEX's console writer
            RegisterNativeConsoleWriterCallback(g_consoleWriter);

            //Register SOLDEMEX's error callback
            RegisterNativeErrorListenerCallback(g_errorCaptor);
        }

        /// <summary>
        /// Maps each event number to its handlers. Handlers are held through weak references, so a
        /// subscriber that is collected stops receiving events even if it never unregistered. The
        /// dictionary is not locked.
        /// </summary>
        private static readonly IDictionary<int, WeakEventHandlerManager<SoldemexNativeEventArgs>> g_handlers = new Dictionary<int, WeakEventHandlerManager<SoldemexNativeEventArgs>>();
        private static readonly DispatchEventDelegate g_ReferenceToDelegateToKeepItFromBeingGarbageCollected;
        private static readonly NativeConsoleWriterDelegate g_consoleWriter;
        private static readonly NativeErrorDelegate g_errorCaptor;

        /// <summary>
        /// Record numbers inside a native parameter description: 75002 holds the type codes, 75003
        /// the numeric values and 75004 the string values.
        /// </summary>
        private const int NUMREC_NR = 75003;
        private const int STRREC_NR = 75004;
        private const int TYPEREC_NR = 75002;
        /// <summary>
        /// Type codes found in the type record. Any other code is passed to handlers as an
        /// SoldemexPointer.
        /// </summary>
        private const int TYPE_NUMBER = 1;
        private const int TYPE_STRING = 2;

        /// <summary>
        /// Register that this class should handle events with the number eventNumber.
        /// The registered handler may also be an instance of a class that implements the
        /// INativeEventHandler interface.
        /// </summary>
        /// <param name="eventNumber">The event number we are interested in listening to.</param>
        /// <param name="handler">The handler</param>
        /// <exception cref="SoldemexException" />
        public static void RegisterHandler(int eventNumber, EventHandler<SoldemexNativeEventArgs> handler) {
            
            // The event is registered natively before the duplicate check. A duplicate handler
            // therefore still triggers a native registration, and only then throws.
            MNWrapper.RegisterEvent(eventNumber);

            WeakEventHandlerManager<SoldemexNativeEventArgs> eventHandlerList;
            if (!g_handlers.TryGetValue(eventNumber, out eventHandlerList)) {
                eventHandlerList = new WeakEventHandlerManager<SoldemexNativeEventArgs>();
                g_handlers[eventNumber] = eventHandlerList;
            } else if ( eventHandlerList.Contains(handler) ) {
                throw new SoldemexException("The handler " + handler + " was added twice to listen to the same event " + eventNumber);
            }
            eventHandlerList.AddWeakEventHandler(handler);
        }

        /// <summary>
        /// Register a handler that should listed to events given in a given
        /// list of eventNumbers.
        /// </summary>
        /// <param name="eventNumbers">The event numbers we are interested in</param>
        /// <param name="handler">the handler of events</param>
        /// <exception cref="SoldemexException" />
        public static void RegisterHandler(IList<int> eventNumbers, EventHandler<SoldemexNativeEventArgs> handler) {
            // Stops at the first duplicate. Events earlier in the list stay registered.
            foreach (int eventNumber in eventNumbers) {
                RegisterHandler(eventNumber, handler);
            }
        }

        /// <summary>
        /// Register a listener that should handle events of a given type.
        /// </summary>
        /// <param name="eventNumber">The number of the event to listen to</param>
        /// <param name="listener">The listener that should be notified each time an event occurs</param>
        /// <exception cref="SoldemexException" />
        public static void RegisterListener(int eventNumber, INativeEventHandler listener) {
            // The handler is a delegate built from the listener's method. Removal works with a
            // fresh delegate from the same listener because delegates compare by target and
            // method.
            RegisterHandler(eventNumber, listener.EventOccuredHandler);
        }

        /// <summary>
        /// Register a listener that should handle events of a list of types.
        /// </summary>
        /// <param name="eventNumbers">The numbers of the events to listen to</param>
        /// <param name="listener">The listener that should be notified each time an event occurs</param>
        /// <exception cref="SoldemexException" />
        public static void RegisterListener(IList<int> eventNumbers, INativeEventHandler listener) {
            foreach (int eventNumber in eventNumbers) {
                RegisterHandler(eventNumber, listener.EventOccuredHandler);
            }
        }

        /// <summary>
        /// Convenience method that registers an event handler to handle a list of event numbers
        /// </summary>
        /// <param name="handler">The event handler</param>
        /// <param name="events">The events this handler should handle</param>
        /// <exception cref="SoldemexException" />
        public static void RegisterHandler(EventHandler<SoldemexNativeEventArgs> handler, params int[] events) {
            RegisterHandler(events, handler);
        }

        /// <summary>
        /// Remove the association between the given eventNumber and the handler.
        /// </summary>
        /// <param name="eventNumber">The event number the handler wishes to unsubscribe from</param>
        /// <param name="handler">The handler to unregistered</param>
        /// <exception cref="SoldemexException" />
        public static void RemoveHandler(int eventNumber, EventHandler<SoldemexNativeEventArgs> handler) {
            WeakEventHandlerManager<SoldemexNativeEventArgs> eventHandlerList = null;
            // An unknown event number or handler is ignored silently.
            if (!g_handlers.TryGetValue(eventNumber, out eventHandlerList)) return;
            if (eventHandlerList == null) return;
            eventHandlerList.RemoveWeakEventHandler(handler);
            // The native subscription is dropped only when the last handler for the event goes
            // away. That keeps RegisterEvent and UnRegisterEvent paired per event number.
            if (eventHandlerList.Count == 0) {
                MNWrapper.UnRegisterEvent(eventNumber);
                g_handlers.Remove(eventNumber);
            }
        }

        /// <summary>
        /// Remove the association between the given eventNumber and the given handler
        /// for all types of events given in a list.
        /// </summary>
        /// <param name="eventNumbers">The event numbers the given handler wishes to unsubscribe from</param>
        /// <param name="handler"></param>
        /// <exception cref="SoldemexException" />
        public static void RemoveHandler(IList<int> eventNumbers, EventHandler<SoldemexNativeEventArgs> handler) {
            foreach (int eventNumber in eventNumbers) {
                RemoveHandler(eventNumber, handler);
            }
        }

        /// <summary>
        /// Convenience metthod that removes a handler which is listening to a list of events
        /// </summary>
        /// <param name="handler">The previously registered handler</param>
        /// <param name="events">The events for which the handler previously had been registered</param>
        /// <exception cref="SoldemexException" />
        public static void RemoveHandler(EventHandler<SoldemexNativeEventArgs> handler, params int[] events) {
            RemoveHandler(events, handler);
        }

        /// <summary>
        /// Remove the association between the given in eventNumber and the given listener.
        /// </summary>
        /// <param name="eventNumber">The event number the listener wishes to unsubscribe from</param>
        /// <param name="listener">The previously registered listener</param>
        /// <exception cref="SoldemexException" />
        public static void RemoveListener(int eventNumber, INativeEventHandler listener) {
            RemoveHandler(eventNumber, listener.EventOccuredHandler);
        }

        /// <summary>
        /// Remove the association between the given eventNumbers and the given listener
        /// </summary>
        /// <param name="eventNumbers">A list of event numbers the listener wishes to unsubscribe from</param>
        /// <param name="listener">The previously registered listener</param>
        /// <exception cref="SoldemexException" />
        public static void RemoveListener(IList<int> eventNumbers, INativeEventHandler listener) {
            foreach (int eventNumber in eventNumbers) {
                RemoveHandler(eventNumber, listener.EventOccuredHandler);
            }
        }


        /// <summary>
        /// Handler of events received from the native code.
        /// Reads the event parameters from the parameter description
        /// and distributes the event to the registered handlers.
        /// </summary>
        /// <param name="eventNumber">The event number of the event targeted for this event handler</param>
        /// <param name="pardes">Pointer to the parameter description of this event</param>
        /// <exception cref="SoldemexException" />
        private static void DispatchEvent(int eventNumber, SoldemexPointer pardes) {
            // Called from native code on the engine's thread. It returns early when nobody
            // listens, so the parameter records are never read in that case.
            WeakEventHandlerManager<SoldemexNativeEventArgs> eventHandlerList;
            if (!g_handlers.TryGetValue(eventNumber, out eventHandlerList)) return;
            if (eventHandlerList == null) return;
            if (eventHandlerList.Count == 0) return;

            int numberOfPars = 0;
            IList typeList = null;
            // A zero pointer means the event has no parameters. It yields an empty array, not
            // null.
            if ((long)pardes > 0) {
                NIntegerRecord record = (NIntegerRecord)DMWrapper.GetRecord(pardes, TYPEREC_NR);
                // The type record holds one more entry than there are parameters, so Size − 1 is
                // the parameter count. For example, a record of size 3 gives 2 parameters.
                // Math.Max keeps an empty record from producing −1.
                numberOfPars = Math.Max(record.Size - 1, 0);
                typeList = record.GetValuesAsLong();
            }
            object[] parameters = new object[numberOfPars];
            if (numberOfPars > 0) {
                NRecord srec, nrec;
                IList stringValues, numberValues;
                srec = (NRecord)DMWrapper.GetRecord(pardes, STRREC_NR);
                nrec = (NRecord)DMWrapper.GetRecord(pardes, NUMREC_NR);
                numberValues = nrec.Items;
                stringValues = srec.Items;
                // Index i selects the same position in the type, number and string records. For
                // example, types [2, 1] give parameters[0] from stringValues[0] and parameters[1]
                // from numberValues[1].
                for (int i = 0; i < numberOfPars; i++) {
                    long curtyp = Convert.ToInt64(typeList[i]);
                    switch (curtyp) {
                        case TYPE_NUMBER:
                            parameters[i] = Convert.ToDouble(numberValues[i]);
                            break;
                        case TYPE_STRING:
                            parameters[i] = Convert.ToString(stringValues[i]);
                            break;
                        default:
                            parameters[i] = (SoldemexPointer)curtyp;
                            break;
                    }
                }
            }
            SoldemexNativeEventArgs eventArgs = new SoldemexNativeEventArgs(eventNumber, parameters);
            // Handlers receive the dispatcher type as the sender, not an instance.
            eventHandlerList.DispatchEvent(typeof(NativeEventDispatcher), eventArgs);
        }

        
        /// <summary>
        /// Text is decoded only when someone has subscribed, so unobserved console output costs no
        /// conversion.
        /// </summary>
        private unsafe static void WriteToConsole(sbyte* text, int listclass) {
            if (TextWrittenToConsole != null) {
                string textAsStr = StringUtil.NewStringUTF8(text);
                NativeConsoleWriteEventArgs e = new NativeConsoleWriteEventArgs(){Text = textAsStr,ListClass = listclass};
                TextWrittenToConsole(e);
            }
        }

        /// <summary>
        /// Both native strings are decoded as UTF-8. The event is raised synchronously on the
        /// calling native thread.
        /// </summary>
        private unsafe static void CaptureError(int level, int errcode, sbyte* funcname, sbyte* info)
        {
            if (ErrorOccurred != null)
            {
                string funcNameStr = StringUtil.NewStringUTF8(funcname);
                string infoStr = StringUtil.NewStringUTF8(info);
                NativeErrorEventArgs e = new NativeErrorEventArgs() { Level = level, Code = errcode, FunctionName = funcNameStr, Info = infoStr};
                ErrorOccurred(e);
            }
        }

        /// <summary>
        /// Represents the method that handles console write events
        /// </summary>
        public delegate void ConsoleTextHandler(NativeConsoleWriteEventArgs e);
        
        /// <summary>
        /// Raised synchronously for every native console write. An exception thrown by a subscriber
        /// unwinds into the native caller.
        /// </summary>
        public static event ConsoleTextHandler TextWrittenToConsole;

        /// <summary>
        /// Represents the method that handles native error events
        /// </summary>
        public delegate void ErrorHandler(NativeErrorEventArgs e);

        /// <summary>
        /// Raised for each native error report. The native error state itself is left as it is.
        /// </summary>
        public static event ErrorHandler ErrorOccurred;
    }
}
