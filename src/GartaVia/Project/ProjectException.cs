/*
 * Defines a project error derived from SoldemexException rather than the runtime base. Its
 * constructors take a message, a cause or both, and a cause alone gets an empty message.
 */
using System;
using Soldemex;

namespace GartaVia.Project
{
    [Serializable]
    public class ProjectException : SoldemexException
    {
        public ProjectException()
        {
        }

        public ProjectException(string message) : base(message)
        {
        }

        public ProjectException(Exception cause) : base("", cause)
        {
        }

        public ProjectException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
