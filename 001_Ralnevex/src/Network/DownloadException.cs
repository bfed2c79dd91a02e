/*
 * Wraps a DownloadResponse whose Error is set; StringAsync throws it, and Message returns the
 * inner error's message when one exists.
 */
using System;

namespace Ralnevex.Network
{
    public class DownloadException : Exception
    {
        public DownloadResponse Response { get; private set; }

        /// <summary>
        /// response must be non-null, since response.Error is read in the base call.
        /// </summary>
        public DownloadException(DownloadResponse response)
            : base("Could not perform download. See inner exception for more details.", response.Error)
        {
            Response = response;
        }

        public override string Message
        {
            get
            {
                if (Response != null && Response.Error != null)
                    return Response.Error.Message;
                else
                    return base.Message;
            }
        }
    }
}
