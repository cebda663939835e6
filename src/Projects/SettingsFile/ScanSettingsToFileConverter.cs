/*
 * Writes internal scan settings into a settings file stamped version 1.1. Common fields are always
 * copied. The language decides whether a .NET-style section (DotNet, C++, JavaScript, TypeScript)
 * or a Java section is added. The dynamic-scan section appears only when that scan is enabled or
 * autocheck runs after the scan. Sections already on a passed-in file are not cleared when their
 * condition fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.SettingsFile;
using AutoMapper;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.Extensions;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class ScanSettingsToFileConverter : ITypeConverter<ScanSettings, AiprojSettingsFile>
{
	public AiprojSettingsFile Convert(ScanSettings source, AiprojSettingsFile dest, ResolutionContext context)
	{
		if (source == null)
		{
			// With neither settings nor a file, a defaulted ScanSettings is written into a new
			// file. With only a file, that file is returned untouched.
			if (dest == null)
			{
				source = (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings());
				dest = new AiprojSettingsFile();
			}
			else
			{
				return dest;
			}
		}
		else if (dest == null)
		{
			dest = new AiprojSettingsFile();
		}
		dest.ProjectName = source.Name;
		dest.ProgrammingLanguage = source.ProgrammingLanguage.ToProgrammingLanguageGroup();
		// Scan modules are rebuilt from the app-type flags, the language and the taint and
		// pattern-matching switches, which reverses the derivation in FileToScanSettingsConverter.
		dest.ScanModules = source.ScanAppType.FromScanAppType(source.ProgrammingLanguage, source.UseTaintAnalysis, source.UsePmAnalysis);
		dest.CustomParameters = source.CustomParameters;
		dest.UseSastRules = source.UseSastRules;
		dest.UseCustomPmRules = source.UseCustomPmRules;
		dest.UseSecurityPolicies = source.UseSecurityPolicies;
		dest.SkipGitIgnoreFiles = source.SkipGitIgnoreFiles;
		dest.UsePublicAnalysisMethod = source.IsUsePublicAnalysisMethod;
		dest.DownloadDependencies = source.IsDownloadDependencies;
		if (source.ProgrammingLanguage == ProgrammingLanguage.DotNet || source.ProgrammingLanguage == ProgrammingLanguage.CPlusPlus || source.ProgrammingLanguage == ProgrammingLanguage.JavaScript || source.ProgrammingLanguage == ProgrammingLanguage.Typescript)
		{
			dest.DotNetSettings = new DotNetSettingsFile
			{
				ProjectType = source.ProjectType,
				SolutionFile = source.SolutionFile
			};
		}
		if (source.ProgrammingLanguage == ProgrammingLanguage.Java)
		{
			dest.JavaSettings = new JavaSettingsFile
			{
				Parameters = source.JavaParameters,
				UnpackUserPackages = source.IsUnpackUserPackages,
				UserPackagePrefixes = source.UserPackagePrefixes,
				Version = source.JavaVersion
			};
		}
		if (source.ScanAppType.HasFlag(Messages.DataContracts.Enums.ScanAppType.DynamicCodeAnalysis) || source.RunAutocheckAfterScan)
		{
			dest.BlackBoxSettings = new BlackBoxSettingsFile
			{
				Site = source.Site,
				SslCheck = source.SslCheck,
				Level = source.Level,
				ScanScope = source.ScanScope,
				AdditionalHttpHeaders = source.CustomHeaders?.Select(p => new AI.Domain.SettingsFile.HttpHeader
				{
					Key = p[0],
					Value = p[1]
				}).ToArray(),
				Authentication = context.Mapper.Map<BlackBoxAuthenticationSettingsFile>(source.BlackBox.Authentication),
				ProxySettings = context.Mapper.Map<BlackBoxProxySettingsFile>(source.BlackBox.ProxySettings),
				RunAutocheckAfterScan = source.RunAutocheckAfterScan,
				BlackListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddressSettingsFile>>(source.BlackListedAddresses),
				WhiteListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddressSettingsFile>>(source.WhiteListedAddresses)
			};
		}
		if (source.ReportMailSenderParameters != null)
		{
			dest.MailingProjectSettings = new MailingProjectSettingsFile
			{
				Enabled = source.SendEmailWithReportsAfterScan,
				EmailRecipients = source.ReportMailSenderParameters.EmailRecipients?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? Array.Empty<string>()
			};
		}
		dest.Version = new Version("1.1");
		return dest;
	}
}
