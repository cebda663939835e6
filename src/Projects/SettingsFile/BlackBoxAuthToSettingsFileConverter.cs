/*
 * Turns the internal dynamic-scan login settings into the settings-file form, picking the file
 * section by credential type: HTTP, form or cookie. Every other case is written as type None.
 * BlackBoxFileAuthToSettingsConverter does the reverse, and both run as AutoMapper type
 * converters.
 */
using System;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.SettingsFile;
using AutoMapper;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class BlackBoxAuthToSettingsFileConverter : ITypeConverter<BlackBoxAuthentication, BlackBoxAuthenticationSettingsFile>
{
	public BlackBoxAuthenticationSettingsFile Convert(BlackBoxAuthentication source, BlackBoxAuthenticationSettingsFile dest, ResolutionContext context)
	{
		// A null source returns the destination that AutoMapper passed in, which may itself be
		// null.
		if (source == null)
		{
			return dest;
		}
		// An authentication without an item or credentials has nothing to write, so the file
		// records no login at all.
		if (source.AuthItem == null || source.AuthItem.Credentials == null)
		{
			return new BlackBoxAuthenticationSettingsFile
			{
				Type = AuthType.None
			};
		}
		if (source.AuthItem.Credentials.Type == AuthType.Http)
		{
			// HTTP login keeps only the values and writes no field names, so reading the file back
			// gives Login and Password objects with null names.
			return new BlackBoxAuthenticationSettingsFile
			{
				Type = AuthType.Http,
				Http = new BlackBoxHttpAuthenticationSettingsFile
				{
					Login = source.AuthItem.Credentials.Login.Value,
					Password = source.AuthItem.Credentials.Password.Value,
					ValidationAddress = source.AuthItem.TestUrl
				}
			};
		}
		if (source.AuthItem.Credentials.Type == AuthType.Form)
		{
			// Form login stores each field name beside its value. For example, a Login object with
			// name "user" and value "x" becomes LoginKey "user" and Login "x".
			return new BlackBoxAuthenticationSettingsFile
			{
				Type = AuthType.Form,
				Form = new BlackBoxFormAuthenticationSettingsFile
				{
					LoginKey = source.AuthItem.Credentials.Login.Name,
					PasswordKey = source.AuthItem.Credentials.Password.Name,
					Login = source.AuthItem.Credentials.Login.Value,
					Password = source.AuthItem.Credentials.Password.Value,
					FormAddress = source.AuthItem.FormUrl,
					FormXPath = source.AuthItem.FormXpath,
					ValidationTemplate = source.AuthItem.RegexpOfSuccess,
					FormDetection = source.AuthItem.FormDetection
				}
			};
		}
		if (source.AuthItem.Credentials.Type == AuthType.Cookie)
		{
			return new BlackBoxAuthenticationSettingsFile
			{
				Type = AuthType.Cookie,
				Cookie = new BlackBoxRawCookieAuthenticationSettingsFile
				{
					ValidationAddress = source.AuthItem.TestUrl,
					ValidationTemplate = source.AuthItem.RegexpOfSuccess,
					Cookie = source.AuthItem.Credentials.Cookie
				}
			};
		}
		return new BlackBoxAuthenticationSettingsFile
		{
			Type = AuthType.None
		};
	}
}
