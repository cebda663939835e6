/*
 * AutoMapper profile that turns issue message contracts into the interface's vulnerability view
 * models. One summary map picks several members by IssueType. Then each issue subtype gets its own
 * full map to VulnerabilityFullModel. Each of these sets ScanModule, copies InternalId into Id and
 * fills its own nested model. Members that belong to other subtypes are ignored, so AutoMapper
 * leaves them unset. Ticket links, and some members that need more than a copy, go to resolver or
 * converter classes.
 */
using AI.Enterprise.Mappings.Converters;
using AI.Enterprise.Mappings.Resolvers;
using AI.Enterprise.Models.Issue;
using AI.Enterprise.Models.Issues;
using AutoMapper;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;

namespace AI.Enterprise.Mappings.Projects
{
	public class IssueMappingProfile : Profile
	{
		/// <summary>
		/// AutoMapper reads these maps from the constructor when a mapper configuration that
		/// includes this profile is built.
		/// </summary>
		public IssueMappingProfile()
		{
			// Summary map for a single VulnerabilityModel. Blackbox issues get the Blackbox scan
			// module group and all other types get HybridCode. Only Fingerprint issues get a
			// VulnerableComponent; the rest get null. HasAdditionalConditions is true only for
			// non-whitespace text, so "  " gives false.
			CreateMap<IssueBaseInfo, VulnerabilityModel>()
				.ForMember(x => x.VulnerableValue,
						opt =>
						{
							// The two-argument lambda form runs as an ordinary delegate, which
							// allows the if chain below.
							opt.MapFrom((src, dest) =>
							{
								// For example, a Weakness issue with Function "f" shows "f" even
								// if VulnerableValue is also set.
								if (src.IssueType == IssueType.Weakness)
									return src.Function;
								if (src.IssueType == IssueType.Blackbox)
									return src.Source;
								// Every type other than Weakness and Blackbox keeps its own
								// VulnerableValue.
								return src.VulnerableValue;
							});
						})
				.ForMember(x => x.Type,
						opt =>
						{
							opt.MapFrom((src, dest) =>
							{
								// YARA issues show the matched rule name as their type, as the
								// full YARA map below does.
								if (src.IssueType == IssueType.YARA)
									return src.RuleName;
								return src.Type;
							});
						})
				.ForMember(x => x.ScanModule,
						   opt => opt.MapFrom(p => p.IssueType == IssueType.Blackbox
							   ? ScanModuleGroupType.Blackbox
							   : ScanModuleGroupType.HybridCode))
				.ForMember(x => x.VulnerableComponent,
						   opt => opt.MapFrom(p => p.IssueType == IssueType.Fingerprint
							   ? new VulnerableComponentModel
							   {
								   Component = p.ComponentName,
								   Version = p.ComponentVersion
							   }
							   : null))
				.ForMember(x => x.HasAdditionalConditions,
						   opt => opt.MapFrom(p => !string.IsNullOrWhiteSpace(p.AdditionalConditions)));

			// Convention-only map: members are matched by name.
			CreateMap<TextSegment, CodeChunkModel>();
			CreateMap<AI.Domain.IssueTracker.JiraTicketLink, AI.Enterprise.Models.IssueTracker.Link.JiraTicketLinkModel>();
			// Only this full map fills VulnerableCode, through a resolver. The BestPlaceToFix
			// check uses a ternary because the null-conditional operator is not allowed inside
			// expression trees.
			CreateMap<IssueVulnerability, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(p => ScanModuleGroupType.HybridCode))
				.ForMember(x => x.BestPlaceToFix, opt => opt.MapFrom(p => p.BestPlaceToFix == null ? null : p.BestPlaceToFix.Place))
				.ForMember(x => x.VulnerableConfiguration, opt => opt.Ignore())
				.ForMember(x => x.VulnerableComponent, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>())
				.ForMember(x => x.VulnerableCode, opt => opt.MapFrom<VulnerableCodeResolver>());

			// Weakness issues ignore Function, VulnerableCode and ScanMode, and keep only the
			// shared members and the ticket link.
			CreateMap<IssueWeakness, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(p => ScanModuleGroupType.HybridCode))
				.ForMember(x => x.Function, opt => opt.Ignore())
				.ForMember(x => x.VulnerableCode, opt => opt.Ignore())
				.ForMember(x => x.ScanMode, opt => opt.Ignore())
				.ForMember(x => x.BestPlaceToFix, opt => opt.MapFrom(p => p.BestPlaceToFix == null ? null : p.BestPlaceToFix.Place))
				.ForMember(x => x.VulnerableComponent, opt => opt.Ignore())
				.ForMember(x => x.VulnerableConfiguration, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>());

			// VulnerableConfiguration is always a new object here, even when ExistingValue and
			// RecommendedValue are both null.
			CreateMap<IssueConfiguration, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(p => ScanModuleGroupType.HybridCode))
				.ForMember(x => x.VulnerableCode, opt => opt.Ignore())
				.ForMember(x => x.ScanMode, opt => opt.Ignore())
				.ForMember(x => x.BestPlaceToFix, opt => opt.MapFrom(p => p.BestPlaceToFix == null ? null : p.BestPlaceToFix.Place))
				.ForMember(x => x.VulnerableComponent, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.VulnerableConfiguration, opt => opt.MapFrom(p => new VulnerableConfigurationModel
				{
					ExistingValue = p.ExistingValue,
					RecommendedValue = p.RecommendedValue
				}))
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>());

			// The component model carries FingerprintIds as its CveIds list, beside the component
			// name and version.
			CreateMap<IssueFingerprint, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(p => ScanModuleGroupType.HybridCode))
				.ForMember(x => x.VulnerableCode, opt => opt.Ignore())
				.ForMember(x => x.ScanMode, opt => opt.Ignore())
				.ForMember(x => x.BestPlaceToFix, opt => opt.MapFrom(p => p.BestPlaceToFix == null ? null : p.BestPlaceToFix.Place))
				.ForMember(x => x.Function, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.VulnerableConfiguration, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.Ignore())
				.ForMember(x => x.VulnerableComponent, opt => opt.MapFrom(p => new VulnerableComponentFullModel
				{
					Component = p.ComponentName,
					Version = p.ComponentVersion,
					CveIds = p.FingerprintIds
				}
				))
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>());

			// Type takes RuleName, and YaraMatch pairs that name with the match Offset.
			CreateMap<IssueYaraMatch, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(p => ScanModuleGroupType.HybridCode))
				.ForMember(x => x.VulnerableCode, opt => opt.Ignore())
				.ForMember(x => x.Function, opt => opt.Ignore())
				.ForMember(x => x.ScanMode, opt => opt.Ignore())
				.ForMember(x => x.BestPlaceToFix, opt => opt.MapFrom(p => p.BestPlaceToFix == null ? null : p.BestPlaceToFix.Place))
				.ForMember(x => x.VulnerableComponent, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.Type, opt => opt.MapFrom(p => p.RuleName))
				.ForMember(x => x.VulnerableConfiguration, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.MapFrom(p => new YaraMatchModel
				{
					Offset = p.Offset,
					RuleName = p.RuleName
				}))
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>());

			// ConvertUsing hands the whole conversion to the converter, so no member-by-member
			// rules apply to this pair.
			CreateMap<IssueExploitData, IssueExploitDataModel>()
				.ConvertUsing<IssueExploitDataConverter>();

			// Blackbox issues get the Blackbox scan module group. BestPlaceToFix and
			// VulnerableExpression are ignored here, unlike in the code-based maps, and the
			// BlackBox detail comes from a resolver.
			CreateMap<IssueBlackBox, VulnerabilityFullModel>()
				.ForMember(x => x.ScanModule, opt => opt.MapFrom(_ => ScanModuleGroupType.Blackbox))
				.ForMember(x => x.VulnerableCode, opt => opt.Ignore())
				.ForMember(x => x.Function, opt => opt.Ignore())
				.ForMember(x => x.ScanMode, opt => opt.Ignore())
				.ForMember(x => x.BestPlaceToFix, opt => opt.Ignore())
				.ForMember(x => x.VulnerableComponent, opt => opt.Ignore())
				.ForMember(x => x.Id, opt => opt.MapFrom(p => p.InternalId))
				.ForMember(x => x.ScanResultId, opt => opt.MapFrom(p => p.ScanResultId))
				.ForMember(x => x.VulnerableConfiguration, opt => opt.Ignore())
				.ForMember(x => x.VulnerableExpression, opt => opt.Ignore())
				.ForMember(x => x.YaraMatch, opt => opt.Ignore())
				.ForMember(x => x.BlackBox, opt => opt.MapFrom<BlackboxVulnerabilityResolver>())
				.ForMember(x => x.JiraTicketLink, opt => opt.MapFrom<JiraTicketResolver>());
		}
	}
}
