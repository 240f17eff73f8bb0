// Dranetia.Phoenix.PluginHost.IPC.Services; LifecycleService.proto
#region Designer generated code
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHost.IPC.Services
{
    #region Messages
    /// <summary>
    /// Message that carries one int32, clientPort (field 1), as the argument of the OnPluginStarted
    /// call; its schema is entry 0 of LifecycleServiceReflection's descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class OnPluginStartedRequest : pb::IMessage<OnPluginStartedRequest>
    {
        /// <summary>
        /// Shared parser that the LifeCycleService marshaller uses to turn incoming bytes into a
        /// new OnPluginStartedRequest by way of MergeFrom(CodedInputStream).
        /// </summary>
        public static pb::MessageParser<OnPluginStartedRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 0 matches the first GeneratedClrTypeInfo entry registered in
            // LifecycleServiceReflection; reordering one side without the other would attach this
            // class to the wrong schema.
            get { return LifecycleServiceReflection.Descriptor.MessageTypes[0]; }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            // Explicit IMessage implementation, so code that only holds an IMessage, such as
            // JsonFormatter, gets the same static descriptor.
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnPluginStartedRequest() { }

        /// <summary>
        /// The only field is a value type, so the copy shares no state with the original.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnPluginStartedRequest(OnPluginStartedRequest other) : this()
        {
            clientPort_ = other.clientPort_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnPluginStartedRequest Clone()
        {
            // Goes through the copy constructor, so later changes to the clone never affect this
            // instance.
            return new OnPluginStartedRequest(this);
        }

        /// <summary>Field number for the "clientPort" field.</summary>
        public const int ClientPortFieldNumber = 1;
        /// <summary>
        /// Zero is the proto3 default and counts as not set: WriteTo, CalculateSize and MergeFrom
        /// all skip a port of 0, so on the wire a port of 0 looks the same as a missing one.
        /// </summary>
        private int clientPort_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ClientPort
        {
            get { return clientPort_; }
            set
            {
                clientPort_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other)
        {
            // The as-cast yields null for null or any other type, and the typed overload turns
            // that null into false.
            return Equals(other as OnPluginStartedRequest);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(OnPluginStartedRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // Equality depends only on the port value, so two distinct instances that both carry
            // port 5000 are equal.
            if (ClientPort != other.ClientPort) return false;
            return true;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode()
        {
            // Starting at 1 and XOR-ing in only non-default fields keeps the hash consistent with
            // Equals: a request with ClientPort 0 hashes to 1, the same as a freshly constructed
            // one.
            int hash = 1;
            if (ClientPort != 0) hash ^= ClientPort.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString()
        {
            // Renders the message as JSON text through the protobuf JsonFormatter, which is handy
            // for logging.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output)
        {
            if (ClientPort != 0)
            {
                // Tag 8 is (field number 1 << 3) | wire type 0 (varint); the reader's case 8 in
                // MergeFrom must use the same value.
                output.WriteRawTag(8);
                output.WriteInt32(ClientPort);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize()
        {
            int size = 0;
            if (ClientPort != 0)
            {
                // One tag byte plus the varint length of the value. For example, port 5000 needs 2
                // varint bytes because 128 <= 5000 < 16384, so the size is 3. A negative int32 is
                // sign-extended and always takes 10 bytes.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(ClientPort);
            }

            return size;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(OnPluginStartedRequest other)
        {
            if (other == null)
            {
                return;
            }

            // Proto3 merge rule: only a non-zero port in other overwrites this one, so merging a
            // request whose port is 0 leaves the current value unchanged.
            if (other.ClientPort != 0)
            {
                ClientPort = other.ClientPort;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Unknown tags are skipped, not rejected, so input from a sender with
                        // extra fields still parses.
                        input.SkipLastField();
                        break;
                    case 8:
                        {
                            // If field 1 occurs more than once, the last value read wins.
                            ClientPort = input.ReadInt32();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The factory gives every parse a fresh empty instance, so parsed messages never share
        /// state.
        /// </summary>
        private static readonly pb::MessageParser<OnPluginStartedRequest> _parser = new pb::MessageParser<OnPluginStartedRequest>(() => new OnPluginStartedRequest());
    }

    /// <summary>
    /// Message that wraps a single nested Error message as field 1 and serves as the argument of
    /// the OnError call; its schema is entry 1 of LifecycleServiceReflection's descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class OnErrorRequest : pb::IMessage<OnErrorRequest>
    {
        public static pb::MessageParser<OnErrorRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor
        {
            get { return LifecycleServiceReflection.Descriptor.MessageTypes[1]; }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnErrorRequest() { }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnErrorRequest(OnErrorRequest other) : this()
        {
            // Deep copy: the nested Error is cloned, not shared, so changing the copy's Error
            // leaves the original intact, and a null Error stays null.
            Error = other.error_ != null ? other.Error.Clone() : null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public OnErrorRequest Clone()
        {
            return new OnErrorRequest(this);
        }

        /// <summary>Field number for the "error" field.</summary>
        public const int ErrorFieldNumber = 1;
        /// <summary>
        /// Presence is tracked by reference: null means absent, while any non-null Error, even an
        /// empty one, is written and counted in the size.
        /// </summary>
        private Error error_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Error Error
        {
            get { return error_; }
            set
            {
                // Accepts null, which clears the field; no null check is made here, unlike string
                // fields.
                error_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other)
        {
            return Equals(other as OnErrorRequest);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(OnErrorRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // object.Equals treats two nulls as equal and exactly one null as unequal, and
            // otherwise defers to Error's own Equals.
            if (!object.Equals(Error, other.Error)) return false;
            return true;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode()
        {
            int hash = 1;
            // The nested hash is mixed in only when an Error is present, so a request with no
            // Error hashes to 1, the same as a fresh instance.
            if (error_ != null) hash ^= Error.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output)
        {
            if (error_ != null)
            {
                // Tag 10 is (field number 1 << 3) | wire type 2 (length-delimited); WriteMessage
                // writes the nested message's length before its bytes.
                output.WriteRawTag(10);
                output.WriteMessage(Error);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize()
        {
            int size = 0;
            if (error_ != null)
            {
                // One tag byte plus ComputeMessageSize, which counts both the length prefix and
                // the nested message's own size.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Error);
            }

            return size;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(OnErrorRequest other)
        {
            if (other == null)
            {
                return;
            }

            if (other.error_ != null)
            {
                // The nested message is merged, not replaced: a local Error is created first if
                // missing, then the fields of other.Error are merged into it.
                if (error_ == null)
                {
                    Error = new Error();
                }
                Error.MergeFrom(other.Error);
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        input.SkipLastField();
                        break;
                    case 10:
                        {
                            // Reading into an existing Error merges, so if field 1 occurs twice on
                            // the wire both occurrences are combined rather than the last one
                            // replacing the first.
                            if (error_ == null)
                            {
                                Error = new Error();
                            }
                            input.ReadMessage(Error);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Each parse starts from a fresh instance whose Error is null, so the first occurrence of
        /// field 1 creates it.
        /// </summary>
        private static readonly pb::MessageParser<OnErrorRequest> _parser = new pb::MessageParser<OnErrorRequest>(() => new OnErrorRequest());
    }

    #endregion


    #region Services

    #region LifeCycleService

    /// <summary>
    /// Declares the LifeCycleService RPC contract: three unary calls, OnPluginStarted, OnClosing
    /// and OnError, that each return a Response. The static Method fields below are shared by both
    /// sides. The server binds an ILifeCycleService implementation to them in BindService, and
    /// LifeCycleServiceClient sends calls through them over a Channel.
    /// </summary>
    public static class LifeCycleService
    {
        /// <summary>
        /// Fully qualified service name; together with each method name it forms the call path
        /// /service/method, so client and server must use the same string for calls to match.
        /// </summary>
        static readonly string __ServiceName = "Dranetia.Phoenix.PluginHost.IPC.Services.LifeCycleService";

        /// <summary>
        /// Each marshaller serializes with ToByteArray and deserializes with the message type's
        /// static Parser, so the wire format is whatever that type's WriteTo and MergeFrom produce
        /// and accept.
        /// </summary>
        static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest> __Marshaller_OnPluginStartedRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest.Parser.ParseFrom);
        static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Marshaller_Response = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Response.Parser.ParseFrom);
        /// <summary>
        /// Request has no fields, so this marshaller always produces an empty byte array.
        /// </summary>
        static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request> __Marshaller_Request = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser.ParseFrom);
        static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest> __Marshaller_OnErrorRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest.Parser.ParseFrom);

        /// <summary>
        /// Unary means exactly one request message and one response message per call.
        /// </summary>
        static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_OnPluginStarted = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
            grpc::MethodType.Unary,
            __ServiceName,
            "OnPluginStarted",
            __Marshaller_OnPluginStartedRequest,
            __Marshaller_Response);

        /// <summary>
        /// OnClosing takes the field-less Request, so the call itself is the whole signal and
        /// carries no data.
        /// </summary>
        static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_OnClosing = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
            grpc::MethodType.Unary,
            __ServiceName,
            "OnClosing",
            __Marshaller_Request,
            __Marshaller_Response);

        /// <summary>
        /// OnError sends the nested Error inside OnErrorRequest and shares the Response marshaller
        /// with the other two calls.
        /// </summary>
        static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_OnError = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
            grpc::MethodType.Unary,
            __ServiceName,
            "OnError",
            __Marshaller_OnErrorRequest,
            __Marshaller_Response);

        /// <summary>Service descriptor</summary>
        public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
        {
            // Reads the first service in LifecycleServiceReflection's descriptor, which is the one
            // this class's methods are named after.
            get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.LifecycleServiceReflection.Descriptor.Services[0]; }
        }

        #region Server

        /// <summary>Interface for server-side implementations of LifeCycleService</summary>
        public interface ILifeCycleService
        {
            /// <summary>
            /// Server handlers return Task&lt;Response&gt; so an implementation can do asynchronous
            /// work; the ServerCallContext exposes the call's deadline, headers and cancellation.
            /// </summary>
            Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnPluginStarted(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::ServerCallContext context);

            /// <summary>
            /// Receives an empty Request; the handler's Response is the only data that flows back
            /// to the caller.
            /// </summary>
            Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnClosing(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

            Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnError(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::ServerCallContext context);
        }
        #endregion

        #region Client
        /// <summary>Client interface for LifeCycleService</summary>
        public interface ILifeCycleServiceClient
        {
            /// <summary>
            /// Every RPC has four client entry points: blocking or asynchronous, each taking either
            /// separate headers, deadline and cancellation token or a prebuilt CallOptions.
            /// </summary>
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnPluginStarted(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnPluginStarted(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::CallOptions options);
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnPluginStartedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnPluginStartedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::CallOptions options);
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnClosing(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnClosing(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnClosingAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnClosingAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnError(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnError(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::CallOptions options);
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnErrorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
            grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnErrorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::CallOptions options);
        }

        /// <summary>Client for LifeCycleService</summary>
        public class LifeCycleServiceClient : ChannelClientBase, ILifeCycleServiceClient
        {
            /// <summary>Creates a new client for LifeCycleService</summary>
            /// <param name="channel">The channel to use to make remote calls.</param>
            public LifeCycleServiceClient(grpc::Channel channel) : base(channel)
            {
            }

            #region ILifeCycleServiceClient

            /// <summary>
            /// Packs the separate arguments into CallOptions and forwards to the options overload,
            /// so every call path shares one implementation; a null deadline sets no time limit.
            /// </summary>
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnPluginStarted(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return OnPluginStarted(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnPluginStarted(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::CallOptions options)
            {
                // BlockingUnaryCall waits on the calling thread for the server's reply and throws
                // RpcException when the call ends with a non-OK status.
                return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_OnPluginStarted, options), request);
            }
            /// <summary>
            /// Builds CallOptions the same way as the blocking form and forwards to the
            /// asynchronous options overload.
            /// </summary>
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnPluginStartedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                return OnPluginStartedAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnPluginStartedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest request, grpc::CallOptions options)
            {
                // Returns at once; awaiting the returned AsyncUnaryCall, or its ResponseAsync,
                // yields the Response or throws RpcException on failure.
                return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_OnPluginStarted, options), request);
            }
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnClosing(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                // Same forwarding as OnPluginStarted, but bound to the OnClosing method
                // descriptor.
                return OnClosing(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnClosing(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
            {
                // Blocks until the server replies to the closing notice; callers on a thread that
                // must not stall should use OnClosingAsync instead.
                return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_OnClosing, options), request);
            }
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnClosingAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                // Forwards to the options overload with the given headers, deadline and
                // cancellation token.
                return OnClosingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnClosingAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
            {
                // Starts the OnClosing call without blocking; the Response arrives through the
                // returned AsyncUnaryCall.
                return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_OnClosing, options), request);
            }
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnError(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                // Same forwarding as the other calls, bound to the OnError method descriptor.
                return OnError(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response OnError(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::CallOptions options)
            {
                // Blocks until the server acknowledges the error report or the call fails.
                return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_OnError, options), request);
            }
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnErrorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
            {
                // Forwards to the asynchronous options overload with the packed call options.
                return OnErrorAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> OnErrorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest request, grpc::CallOptions options)
            {
                // Each overload passes its Method field and options to the inherited CreateCall,
                // so the service name, method name and marshallers come from the static fields
                // above.
                return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_OnError, options), request);
            }
            #endregion
        }
        #endregion

        /// <summary>Creates service definition that can be registered with a server</summary>
        /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
        public static grpc::ServerServiceDefinition BindService(LifeCycleService.ILifeCycleService serviceImpl)
        {
            // Registers each handler under the same Method objects the client uses, so names and
            // marshallers match on both sides; the built definition is what gets registered with a
            // server.
            return grpc::ServerServiceDefinition.CreateBuilder()
                    .AddMethod(__Method_OnPluginStarted, serviceImpl.OnPluginStarted)
                    .AddMethod(__Method_OnClosing, serviceImpl.OnClosing)
                    .AddMethod(__Method_OnError, serviceImpl.OnError)
            .Build();
        }
        /// <summary>
        /// Shorthand for constructing a LifeCycleServiceClient over the given Channel.
        /// </summary>
        public static LifeCycleServiceClient NewClient(global::Grpc.Core.Channel channel) => new LifeCycleServiceClient(channel);
    }
    #endregion

    #endregion
}

#endregion Designer generated code
