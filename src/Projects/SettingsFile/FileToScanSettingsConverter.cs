/*
 * Applies a settings file onto internal scan settings, starting from a defaulted ScanSettings when
 * no destination is given. Plain fields are copied first. The language then selects the app type,
 * and the scan-module list decides whether taint and pattern-matching analysis run. Optional
 * sections (Java, dynamic scan, mailing) overwrite their fields only when present, so values
 * already on dest survive for any section the file omits. Authentication, proxy and address lists
 * go through the context's mapper, which must know those type pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.SettingsFile;
using AutoMapper;
using Messages.AI2;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Abstract;
using Messages.DataContracts.ScanSettings.Common.DotNet;
using Messages.DataContracts.ScanSettings.Common.Java;
using Messages.DataContracts.ScanSettings.PmTaint;
using Messages.Extensions;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class FileToScanSettingsConverter : ITypeConverter<AiprojSettingsFile, ScanSettings>
{
	public ScanSettings Convert(AiprojSettingsFile source, ScanSettings dest, ResolutionContext context)
	{
		// Defaults are applied before the null-source check, so a null file with no destination
		// returns the object from ScanSettingsDefaults.
		if (dest == null)
		{
			dest = (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings());
		}
		if (source == null)
		{
			return dest;
		}
		dest.Name = source.ProjectName;
		// The language group may expand to several languages, and only the first is used. First
		// throws if the expansion is empty.
		dest.ProgrammingLanguage = source.ProgrammingLanguage.ToProgrammingLanguages().First();
		dest.ScanAppType = source.ScanModules.ToScanAppType(source.ProgrammingLanguage.ToProgrammingLanguages().First());
		dest.CustomParameters = source.CustomParameters;
		dest.UseSastRules = source.UseSastRules;
		dest.UseSecurityPolicies = source.UseSecurityPolicies;
		dest.SkipGitIgnoreFiles = source.SkipGitIgnoreFiles;
		dest.IsUsePublicAnalysisMethod = source.UsePublicAnalysisMethod;
		// Nullable file values fall back to what dest already holds. For example, a file without
		// DownloadDependencies keeps the existing setting.
		dest.IsDownloadDependencies = source.DownloadDependencies ?? dest.IsDownloadDependencies;
		dest.UseCustomPmRules = source.UseCustomPmRules;
		dest.ProjectType = source.DotNetSettings?.ProjectType ?? dest.ProjectType;
		dest.SolutionFile = source.DotNetSettings?.SolutionFile ?? dest.SolutionFile;
		bool isJavaPackageLanguage = source.ProgrammingLanguage.ToScanAppType() == Messages.DataContracts.Enums.ScanAppType.TaintAnalysis;
		// Taint analysis needs the TaintAnalysis flag on dest.Common.ScanAppType plus a module
		// that depends on the language. That module is Code when the language group itself maps to
		// TaintAnalysis, and OralceJava otherwise.
		dest.PmTaint.UseTaintAnalysis = dest.Common.ScanAppType.HasFlag(Messages.DataContracts.Enums.ScanAppType.TaintAnalysis) && ((isJavaPackageLanguage && source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.Code)) || (!isJavaPackageLanguage && source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.OralceJava)));
		// Pattern matching is on when SecurityMisconfigurations is listed and the same
		// TaintAnalysis flag is set.
		dest.PmTaint.UsePmAnalysis = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.SecurityMisconfigurations) && dest.Common.ScanAppType.HasFlag(Messages.DataContracts.Enums.ScanAppType.TaintAnalysis);
		if (source.JavaSettings != null)
		{
			dest.JavaParameters = source.JavaSettings.Parameters;
			dest.IsUnpackUserPackages = source.JavaSettings.UnpackUserPackages ?? dest.IsUnpackUserPackages;
			dest.UserPackagePrefixes = source.JavaSettings.UserPackagePrefixes;
			dest.JavaVersion = source.JavaSettings.Version;
		}
		if (source.BlackBoxSettings != null)
		{
			dest.Site = source.BlackBoxSettings.Site;
			dest.SslCheck = source.BlackBoxSettings.SslCheck;
			dest.Level = source.BlackBoxSettings.Level;
			dest.ScanScope = source.BlackBoxSettings.ScanScope;
			dest.CustomHeaders = source.BlackBoxSettings.AdditionalHttpHeaders?.Select(x => new string[2] { x.Key, x.Value }).ToList();
			dest.Authentication = context.Mapper.Map<BlackBoxAuthentication>(source.BlackBoxSettings.Authentication);
			dest.RunAutocheckAfterScan = source.BlackBoxSettings.RunAutocheckAfterScan;
			dest.ProxySettings = context.Mapper.Map<BlackBoxProxySettings>(source.BlackBoxSettings.ProxySettings);
			// Address lists never end up null, because a null mapping result becomes an empty
			// array.
			dest.BlackListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddress>>(source.BlackBoxSettings.BlackListedAddresses) ?? Array.Empty<BlackBoxAddress>();
			dest.WhiteListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddress>>(source.BlackBoxSettings.WhiteListedAddresses) ?? Array.Empty<BlackBoxAddress>();
		}
		if (source.MailingProjectSettings != null)
		{
			dest.ReportMailSenderParameters = new ReportMailSenderParameters
			{
				EmailRecipients = string.Join(',', source.MailingProjectSettings.EmailRecipients)
			};
			dest.SendEmailWithReportsAfterScan = source.MailingProjectSettings.Enabled;
		}
		return dest;
	}
}
