/*
 * AutoMapper maps access tokens between the domain entity and its read and create models,
 * converting Scopes with the ToFlag and ToArray extensions depending on direction. Key and
 * UserCreatorId are never taken from either model, and the create map also leaves Id and
 * CreatedDateTime untouched.
 */
using AI.Domain.AccessToken;
using AI.Domain.AccessToken.Enums;
using AI.Enterprise.Models.AccessToken;
using AutoMapper;
using Utilities.Common.Extensions;

namespace AI.Enterprise.Mappings.Auth;

public class AccessTokenMappingProfile : Profile
{
    public AccessTokenMappingProfile()
    {
        this.CreateMap<AccessTokenModel, AccessToken>()
            .ForMember(x => x.Scopes, opt => opt.MapFrom(x => x.Scopes.ToFlag()))
            .ForMember(
                x => x.Key, opt =>
                {
                    opt.Ignore();
                })
            .ForMember(
                x => x.UserCreatorId,
                opt =>
                {
                    opt.Ignore();
                });

        // The mapper does not fill Creator, even though the entity carries UserCreatorId.
        this.CreateMap<AccessToken, AccessTokenModel>()
            .ForMember(x => x.Scopes, opt => opt.MapFrom(x => x.Scopes.ToArray()))
            .ForMember(
                x => x.Creator, opt =>
                {
                    opt.Ignore();
                });

        // Unlike the read model map, this map also ignores Id and CreatedDateTime, so nothing in a
        // create request can set them through it.
        this.CreateMap<AccessTokenCreateModel, AccessToken>()
            .ForMember(x => x.Scopes, opt => opt.MapFrom(x => x.Scopes.ToFlag()))
            .ForMember(
                x => x.Key, opt =>
                {
                    opt.Ignore();
                })
            .ForMember(
                x => x.Id, opt =>
                {
                    opt.Ignore();
                })
            .ForMember(
                x => x.CreatedDateTime, opt =>
                {
                    opt.Ignore();
                })
            .ForMember(
                x => x.UserCreatorId,
                opt =>
                {
                    opt.Ignore();
                });
    }
}
