// Stand-in for the exceptions of the AMG LASSO SDK. CommunicationException is what the
// stand-in throws when it has no catalogue to answer from (the service can't be reached).
using System;

namespace AMG.Lasso
{
    public class CommunicationException : Exception
    {
        public CommunicationException(string message) : base(message) { }
    }

    public class LassoServerException : Exception
    {
        public LassoServerException(string message) : base(message) { }
    }

    public class UnexpectedErrorException : Exception
    {
        public UnexpectedErrorException(string message) : base(message) { }
    }
}
