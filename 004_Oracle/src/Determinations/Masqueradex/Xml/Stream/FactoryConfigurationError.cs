/*
 * Configuration error that keeps a wrapped exception in its own nested field, not as the base
 * InnerException, and builds its message from its own text or, failing that, from the wrapped
 * exception.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public class FactoryConfigurationError:Error
	{
	
		//Holds the Exception
		internal Exception nested; 

		public FactoryConfigurationError()
		{
		}
		
		public FactoryConfigurationError(Exception e)
		{
			nested = e;
		}


		public FactoryConfigurationError(Exception e, String msg)
			:base(msg)
		{
			nested = e;
		}
		

		public FactoryConfigurationError(String msg, Exception e)
			:base(msg)
		{
			nested = e;
		}

		public FactoryConfigurationError(String msg)
			:base(msg)
		{
		}
		

		public virtual Exception GetException()
		{
			return nested;
		}
		
		public override String GetMessage() {
			
			string msg = base.GetMessage();
			if(msg != null)
				return msg;
			else if(nested != null)
			{
				// Falls back to the nested exception's message, then to its type name if that
				// message is null.
				msg = nested.Message;
				if(msg == null)
					msg = nested.GetType().ToString();
			}
			return msg;
		}
	}
}
