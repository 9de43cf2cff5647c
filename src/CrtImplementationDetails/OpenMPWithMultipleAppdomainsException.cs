/*
 * Exception type adding no members of its own, serializable through a protected constructor that
 * restores base Exception state.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails
{
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
