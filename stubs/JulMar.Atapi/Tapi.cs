// Stands in for JulMar.Atapi, the managed TAPI 2 wrapper (telephony devices of the PBX). A plain
// stand-in: this machine has no telephony service provider, so the manager initialises with no
// lines; calls handed to it keep their state as the telephony server changes it.
using System;
using System.Collections.Generic;

namespace JulMar.Atapi
{
    public enum Privilege
    {
        None,
        Monitor,
        Owner
    }

    public enum CallState
    {
        Unknown,
        Offering,
        Dialing,
        Connected,
        Disconnected
    }

    public enum CallReason
    {
        Unknown,
        Direct,
        Redirect
    }

    public enum CallOrigin
    {
        Unknown,
        Inbound,
        Outbound
    }

    public class TapiManager
    {
        private readonly List<TapiLine> lines = new List<TapiLine>();

        public TapiManager(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; private set; }

        public TapiLine[] Lines
        {
            get { return lines.ToArray(); }
        }

        public event EventHandler<LineAddedEventArgs> LineAdded;
        public event EventHandler<LineRemovedEventArgs> LineRemoved;
        /// <summary>
        /// None of these three events is ever raised by this stub; the real manager raises them as
        /// the service providers add or remove lines and offer new calls.
        /// </summary>
        public event EventHandler<NewCallEventArgs> NewCall;

        /// <summary>
        /// Succeeds with the lines the service providers offer: none on this machine.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        public void Shutdown()
        {
            foreach (TapiLine line in lines)
                line.Close();
            lines.Clear();
        }
    }

    public class TapiLine
    {
        public TapiLine(string name, params string[] addresses)
        {
            Name = name;
            Addresses = Array.ConvertAll(addresses, address => new TapiAddress(this, address));
        }

        public string Name { get; private set; }
        public TapiAddress[] Addresses { get; private set; }
        public bool IsOpen { get; private set; }

        /// <summary>
        /// NewCall and CallInfoChanged are never raised here; CallStateChanged fires only when one
        /// of the call methods below changes a state.
        /// </summary>
        public event EventHandler<NewCallEventArgs> NewCall;
        public event EventHandler<CallStateEventArgs> CallStateChanged;
        public event EventHandler<CallInfoChangeEventArgs> CallInfoChanged;

        /// <summary>
        /// This only sets the flag; the real library opens the line for monitoring through TAPI.
        /// </summary>
        public void Monitor()
        {
            IsOpen = true;
        }

        public TapiCall MakeCall(string number)
        {
            TapiCall call = new TapiCall(this, number, CallOrigin.Outbound);
            call.CallState = CallState.Dialing;
            return call;
        }

        internal void Close()
        {
            IsOpen = false;
        }

        internal void OnCallStateChanged(TapiCall call)
        {
            CallStateChanged?.Invoke(this, new CallStateEventArgs(call));
        }
    }

    public class TapiAddress
    {
        public TapiAddress(TapiLine line, string address)
        {
            Line = line;
            Address = address;
        }

        public TapiLine Line { get; private set; }
        public string Address { get; private set; }
    }

    public class TapiCall
    {
        private CallState callState = CallState.Offering;

        public TapiCall(TapiLine line, string callerId, CallOrigin origin)
        {
            Line = line;
            CallerId = callerId;
            CallOrigin = origin;
        }

        public TapiLine Line { get; private set; }
        public string CallerId { get; private set; }
        public CallOrigin CallOrigin { get; private set; }
        public CallReason CallReason { get; private set; }
        public int GroupId { get; private set; }
        public Privilege Privilege { get; set; }
        public string RedirectedTo { get; private set; }

        public CallState CallState
        {
            get { return callState; }
            internal set
            {
                callState = value;
                Line.OnCallStateChanged(this);
            }
        }

        public void Answer()
        {
            CallState = CallState.Connected;
        }

        public void Drop()
        {
            CallState = CallState.Disconnected;
        }

        /// <summary>
        /// countryCode is ignored and nothing is sent; the call is simply marked disconnected, and
        /// the target is kept in RedirectedTo.
        /// </summary>
        public void Redirect(string address, int countryCode)
        {
            RedirectedTo = address;
            CallReason = CallReason.Redirect;
            CallState = CallState.Disconnected;
        }
    }

    public class LineAddedEventArgs : EventArgs
    {
        public LineAddedEventArgs(TapiLine line) { Line = line; }
        public TapiLine Line { get; private set; }
    }

    public class LineRemovedEventArgs : EventArgs
    {
        public LineRemovedEventArgs(TapiLine line) { Line = line; }
        public TapiLine Line { get; private set; }
    }

    public class NewCallEventArgs : EventArgs
    {
        public NewCallEventArgs(TapiCall call) { Call = call; }
        public TapiCall Call { get; private set; }
    }

    public class CallStateEventArgs : EventArgs
    {
        public CallStateEventArgs(TapiCall call) { Call = call; }
        public TapiCall Call { get; private set; }
    }

    public class CallInfoChangeEventArgs : EventArgs
    {
        public CallInfoChangeEventArgs(TapiCall call) { Call = call; }
        public TapiCall Call { get; private set; }
    }
}
