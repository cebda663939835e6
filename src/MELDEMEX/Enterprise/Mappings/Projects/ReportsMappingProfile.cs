/*
 * Registers AutoMapper maps that copy report parameters in both directions and turn both template
 * models into the stored template record, with ignored members kept out of mapping so the
 * destination's values stand.
 */
using MELDEMEX.Domain.Report;
using MELDEMEX.Domain.Report.Enums;
using MELDEMEX.Enterprise.Models.Report;
using AutoMapper;

namespace MELDEMEX.Enterprise.Mappings.Projects;

public class ReportsMappingProfile : Profile
{
    public ReportsMappingProfile()
    {
        // Ignored members are not set by this map, so UserId, AccessTokenId and the other ignored
        // members keep whatever the destination object already holds, and ReverseMap also adds the
        // record-to-model direction.
        CreateMap<UserReportParametersModel, UserReportParameters>()
            .ForMember(x => x.Id, opt => opt.Ignore())
            .ForMember(x => x.SaveAsPath, opt => opt.Ignore())
            .ForMember(x => x.IncludeDiscardedVulnerabilities, opt => opt.Ignore())
            .ForMember(x => x.IncludeSuppressedVulnerabilities, opt => opt.Ignore())
            .ForMember(x => x.IncludeSuspectedVulnerabilities, opt => opt.Ignore())
            .ForMember(x => x.UserId, opt => opt.Ignore())
            .ForMember(x => x.AccessTokenId, opt => opt.Ignore())
            .ReverseMap();

        CreateMap<UserReportParameters, UserReportParametersModel>()
            .ForMember(x=>x.CreatePdfPrintVersion, opt=>opt.Ignore());
        
        //Mappings For ReportTemplateUpsertModel
        CreateMap<ReportTemplateUpsertModel, MELDEMEX.Domain.Report.ReportTemplate>()
            .ForMember(x => x.Name, opt => opt.MapFrom(p => p.Name.Trim()))
            .ForMember(x => x.CompressedData, opt => opt.Ignore())
            .ForMember(x => x.IsReadOnly, opt => opt.Ignore())
            .ForMember(x => x.IsFavorite, opt => opt.Ignore())
            .ForMember(x => x.Type, opt => opt.MapFrom(x => ReportType.Custom))
            .ForMember(x => x.UserCreatorId, opt => opt.Ignore())
            .ForMember(x => x.CreationDate, opt => opt.Ignore());

        // Unlike the upsert map, this one neither trims Name nor forces Type, so both are copied
        // as given.
        CreateMap<ReportTemplateModel, MELDEMEX.Domain.Report.ReportTemplate>()
            .ForMember(x => x.CompressedData, opt => opt.Ignore())
            .ForMember(t => t.UserCreatorId , opt => { 
                // With no Creator, the member is skipped and UserCreatorId keeps its existing
                // destination value instead of being overwritten.
                opt.PreCondition(s => s.Creator != null);
                opt.MapFrom(s => s.Creator.Id);
            });
    }
}
