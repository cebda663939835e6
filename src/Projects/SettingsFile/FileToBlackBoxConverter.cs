/*
 * Builds the dynamic-scan settings view model from a settings file. Whether the scan is active
 * depends on the file's scan-module list containing DynamicCodeAnalysis, not on the dynamic-scan
 * section. A file without that section therefore still yields a model, with only IsActive set.
 * Nested parts (authentication, proxy, address lists) go to the context's mapper, so mappings for
 * those type pairs must be registered in the same configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Domain.SettingsFile;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication;
using AutoMapper;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class FileToBlackBoxConverter : ITypeConverter<AiprojSettingsFile, BlackBoxSettingsModel>
{
	public BlackBoxSettingsModel Convert(AiprojSettingsFile source, BlackBoxSettingsModel dest, ResolutionContext context)
	{
		if (source == null)
		{
			return dest;
		}
		if (source.BlackBoxSettings == null)
		{
			return new BlackBoxSettingsModel
			{
				IsActive = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.DynamicCodeAnalysis)
			};
		}
		return new BlackBoxSettingsModel
		{
			IsActive = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.DynamicCodeAnalysis),
			RunAutocheckAfterScan = source.BlackBoxSettings.RunAutocheckAfterScan,
			Site = source.BlackBoxSettings.Site,
			SslCheck = source.BlackBoxSettings.SslCheck,
			Level = source.BlackBoxSettings.Level,
			ScanScope = source.BlackBoxSettings.ScanScope,
			Authentication = context.Mapper.Map<BlackBoxAuthenticationFullModel>(source.BlackBoxSettings.Authentication),
			ProxySettings = context.Mapper.Map<BlackBoxProxySettingsModel>(source.BlackBoxSettings.ProxySettings),
			AdditionalHttpHeaders = source?.BlackBoxSettings?.AdditionalHttpHeaders?.Select(x => new HttpHeaderModel
			{
				Key = x.Key,
				Value = x.Value
			}).ToArray(),
			BlackListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddressModel>>(source.BlackBoxSettings.BlackListedAddresses),
			WhiteListedAddresses = context.Mapper.Map<IReadOnlyCollection<BlackBoxAddressModel>>(source.BlackBoxSettings.WhiteListedAddresses)
		};
	}
}
