/*
 * AutoMapper maps between change history rows and their API model. Toward the entity, the model's
 * Initiator is split by its Type into at most one of AccessTokenId, UserId or InitiatorIsSystem.
 * Toward the model, Initiator is left unmapped.
 */
using System;
using AI.Domain.ChangeHistory;
using AI.Domain.Initiator;
using AI.Enterprise.Models.ChangeHistory;
using AI.Enterprise.Models.Initiator;
using AutoMapper;

namespace AI.Enterprise.Mappings.ChangeHistory;

public class ProjectChangeHistoryRowMappingProfile : Profile
{
    public ProjectChangeHistoryRowMappingProfile()
    {
        this.CreateMap<ProjectChangeHistoryRowModel, ProjectChangeHistoryRow>()
             .ForMember(
                 t => t.AccessTokenId, opt =>
                 {
                     // The property pattern also fails on a null Initiator, and a failed
                     // precondition leaves the member untouched, so a row with no initiator gets
                     // none of the three fields.
                     opt.PreCondition(s => s.Initiator is { Type: InitiatorType.AccessToken });
                     opt.MapFrom(s => s.Initiator.Id);
                 })
             .ForMember(
                 t => t.UserId, opt =>
                 {
                     opt.PreCondition(s => s.Initiator is { Type: InitiatorType.User });
                     opt.MapFrom(s => s.Initiator.Id);
                 })
             .ForMember(
                 t => t.InitiatorIsSystem, opt =>
                 {
                     opt.PreCondition(s => s.Initiator is { Type: InitiatorType.System });
                     // Only true is ever mapped here; other initiators leave the flag as it was.
                     opt.MapFrom(s => true);
                 });

        this.CreateMap<ProjectChangeHistoryRow, ProjectChangeHistoryRowModel>()
            .ForMember(
                x => x.Initiator, opt => { opt.Ignore(); });

        this.CreateMap<ChangeHistoryDetailModel, ChangeHistoryDetail>()
            .ReverseMap();
    }
}
