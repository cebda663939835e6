/*
 * Derives the source-code analysis switches of the project-settings model from the file's
 * scan-module list. Each switch is set only when its module is listed. A null file or null list
 * returns a new model with every switch left at its default.
 */
using System;
using System.Linq;
using AI.Domain.SettingsFile;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AutoMapper;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

internal class WhiteBoxSettingsResolver : IValueResolver<AiprojSettingsFile, ProjectSettingsUpdatedModel, WhiteBoxSettingsModel>
{
	public WhiteBoxSettingsModel Resolve(AiprojSettingsFile source, ProjectSettingsUpdatedModel destination, WhiteBoxSettingsModel member, ResolutionContext context)
	{
		WhiteBoxSettingsModel whiteBoxSettingsModel = new WhiteBoxSettingsModel();
		if (source?.ScanModules != null)
		{
			whiteBoxSettingsModel.SearchForVulnerableSourceCodeEnabled = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.Code);
			whiteBoxSettingsModel.PatternMatchingEnabled = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.SecurityMisconfigurations);
			// Modules map exactly as written here: OralceJava to data flow, HiddenFileCheck to
			// configuration flaws and Components to vulnerable components.
			whiteBoxSettingsModel.DataFlowAnalysisEnabled = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.OralceJava);
			whiteBoxSettingsModel.SearchForConfigurationFlawsEnabled = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.HiddenFileCheck);
			whiteBoxSettingsModel.SearchForVulnerableComponentsEnabled = source.ScanModules.Contains(AI.Domain.ScanSettings.Enums.ScanModuleType.Components);
		}
		return whiteBoxSettingsModel;
	}
}
