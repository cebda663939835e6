/*
 * Reads the settings-file login section back into the internal dynamic-scan authentication,
 * branching on the declared type. When the section for that type (Form, Http or Cookie) is
 * missing, the result still carries the credential type but no login data. Any other type, None
 * included, yields the passed-in destination or a new empty object with no AuthItem.
 * BlackBoxAuthToSettingsFileConverter turns that empty object back into None.
 */
using System;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.SettingsFile;
using AutoMapper;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class BlackBoxFileAuthToSettingsConverter : ITypeConverter<BlackBoxAuthenticationSettingsFile, BlackBoxAuthentication>
{
	public BlackBoxAuthentication Convert(BlackBoxAuthenticationSettingsFile source, BlackBoxAuthentication dest, ResolutionContext context)
	{
		if (source == null)
		{
			return dest;
		}
		if (source.Type == AuthType.Form)
		{
			// A type without its matching section is kept rather than dropped, so the type
			// survives a round trip even without credentials.
			if (source.Form == null)
			{
				return new BlackBoxAuthentication
				{
					AuthItem = new AuthenticationItem
					{
						Credentials = new AuthenticationCredentials
						{
							Type = AuthType.Form
						}
					}
				};
			}
			return new BlackBoxAuthentication
			{
				AuthItem = new AuthenticationItem
				{
					Credentials = new AuthenticationCredentials
					{
						Type = AuthType.Form,
						Login = new MappedAuthenticationObject
						{
							Name = source.Form.LoginKey,
							Value = source.Form.Login
						},
						Password = new MappedAuthenticationObject
						{
							Name = source.Form.PasswordKey,
							Value = source.Form.Password
						}
					},
					FormUrl = source.Form.FormAddress,
					FormXpath = source.Form.FormXPath,
					RegexpOfSuccess = source.Form.ValidationTemplate,
					FormDetection = source.Form.FormDetection
				}
			};
		}
		if (source.Type == AuthType.Http)
		{
			if (source.Http == null)
			{
				return new BlackBoxAuthentication
				{
					AuthItem = new AuthenticationItem
					{
						Credentials = new AuthenticationCredentials
						{
							Type = AuthType.Http
						}
					}
				};
			}
			// Only Value is set on Login and Password and Name stays unset, which matches the HTTP
			// branch of the writer, since that branch writes no names.
			return new BlackBoxAuthentication
			{
				AuthItem = new AuthenticationItem
				{
					Credentials = new AuthenticationCredentials
					{
						Type = AuthType.Http,
						Login = new MappedAuthenticationObject
						{
							Value = source.Http.Login
						},
						Password = new MappedAuthenticationObject
						{
							Value = source.Http.Password
						}
					},
					TestUrl = source.Http.ValidationAddress
				}
			};
		}
		if (source.Type == AuthType.Cookie)
		{
			if (source.Cookie == null)
			{
				return new BlackBoxAuthentication
				{
					AuthItem = new AuthenticationItem
					{
						Credentials = new AuthenticationCredentials
						{
							Type = AuthType.Cookie
						}
					}
				};
			}
			// Cookie login needs no login or password objects. The raw cookie text goes on the
			// credentials, and the check address and success pattern go on the item.
			return new BlackBoxAuthentication
			{
				AuthItem = new AuthenticationItem
				{
					TestUrl = source.Cookie.ValidationAddress,
					RegexpOfSuccess = source.Cookie.ValidationTemplate,
					Credentials = new AuthenticationCredentials
					{
						Type = AuthType.Cookie,
						Cookie = source.Cookie.Cookie
					}
				}
			};
		}
		return dest ?? new BlackBoxAuthentication();
	}
}
