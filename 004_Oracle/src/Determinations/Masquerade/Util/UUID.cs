/*
 * Wraps a System.Guid that can only be created by RandomUUID. Equality, hashing, ordering and the
 * text form are all passed on to that Guid.
 */
using System;

namespace Oracle.Determinations.Masquerade.Util
{
	public class UUID : IComparable
	{
		private readonly Guid m_Guid;

		private UUID(Guid guid)
		{
			this.m_Guid = guid;
		}

		public static UUID RandomUUID()
		{
			return new UUID(Guid.NewGuid());
		}

		public override String ToString()
		{
			// Guid's default text form is 32 hex digits split into hyphen-separated groups.
			return this.m_Guid.ToString();
		}

		public override bool Equals(object obj)
		{
			UUID uuid = obj as UUID;
			if (uuid == null)
			{
				return false;
			}

			return this.m_Guid.Equals(uuid.m_Guid);
		}

		public override int GetHashCode()
		{
			return this.m_Guid.GetHashCode();
		}

		public int CompareTo(Object obj)
		{
			// An argument that is not a UUID raises ArgumentException with that argument's type
			// name in the message.
			if (!(obj is UUID))
			{
				throw new ArgumentException(
					string.Format("Cannot compare Oracle.Determinations.Masquerade.Util.UUID with {0}",
						obj.GetType().FullName));
			}

			UUID anotherGuid = (UUID) obj;

			return this.m_Guid.CompareTo(anotherGuid.m_Guid);
		}
	}
}
