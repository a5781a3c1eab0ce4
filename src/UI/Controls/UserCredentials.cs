/*
 * Holds a read-only user name and password pair; IsValid asks UserAccounts.IsValidPassword to
 * check them and traces a rejection before returning false.
 */
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Controls
{
	public class UserCredentials
	{
		public readonly string Password;
		public readonly string UserName;

		public UserCredentials(string username, string password)
		{
			UserName = username;
			Password = password;
		}

		/// <summary>
		/// The parameterless form stores empty strings, so IsValid is never handed null from this
		/// constructor.
		/// </summary>
		public UserCredentials()
		{
			UserName = string.Empty;
			Password = string.Empty;
		}

		public bool IsValid
		{
			get
			{
				if(!UserAccounts.IsValidPassword(UserName, Password))
				{
					SC_Trace.Write("Invalid password");
					return false;
				} 
				return true;
			}
			
		}

	}
}
