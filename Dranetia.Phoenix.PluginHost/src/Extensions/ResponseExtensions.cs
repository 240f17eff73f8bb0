/*
 * Helpers that turn the shared Response message into an exception or fill it as a success or
 * failure.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.PluginHost.IPC.Services;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
    public static class ResponseExtensions
    {
        public static void ThrowIfFailed(this Response response)
        {
            if (response.DidSucceed)
            {
                return;
            }

            // A failed response surfaces as a plain Exception whose message is the response text.
            throw new Exception(response.Message);
        }

        /// <summary>
        /// Success and Failure both change the passed instance and return that same object in an
        /// already completed task.
        /// </summary>
        public static Task<Response> Success(this Response response)
        {
            response.DidSucceed = true;
            response.Message = "Success";
            return Task.FromResult(response);
        }

        public static Task<Response> Failure(this Response response, string message)
        {
            response.DidSucceed = false;
            response.Message = message;
            return Task.FromResult(response);
        }
    }
}
