/*
 * An AutoMapper profile that registers two-way maps for users and pattern rules. The rule maps
 * call the two static helpers to fold a language list into one flags value and to split it back
 * out. The forward user map leaves the auth provider and timestamps unset.
 */
using System;
using System.Linq;
using AI.Domain.ExternalAuth;
using AI.Enterprise.Models.Configs;
using AI.Enterprise.Models.User;
using AutoMapper;
using Messages.DataContracts.PmTaint;
using UserModel = AI.Domain.User.User;

namespace AI.Enterprise.Mappings.Projects
{
    public class PmRuleMappingProfile : Profile
    {
        public PmRuleMappingProfile()
        {
            // convert EBE UserModel to RTM UserModel
            CreateMap<AI.Enterprise.Models.User.UserModel, UserModel>()
                   .ForMember(p => p.AuthProvider, opt => opt.Ignore())
                   .ForMember(p => p.CreatedDate, opt => opt.Ignore())
                   .ForMember(p => p.ModifiedDate, opt => opt.Ignore())
                   .ReverseMap();

            // A rule keeps only its modifier's id, so the reverse map rebuilds a user that holds
            // just that Id and leaves every other user field empty.
            CreateMap<PmRuleModel, PmRule>()
                .ForMember(x => x.ProgrammingLanguages,
                    opt => opt.MapFrom(x => MapArrayToEnum(x.ProgrammingLanguages)))
                .ForMember(x => x.ModifiedByUserId, opt => opt.MapFrom(x => x.ModifiedBy == null ? (Guid?)null : x.ModifiedBy.Id))
                .ForMember(x => x.IsReadOnly, opt => opt.Ignore())
                .ReverseMap()
                .ForMember(x=>x.ProgrammingLanguages, opt=>opt.MapFrom(x=>MapEnumToArray(x.ProgrammingLanguages)))
                .ForMember(x=>x.ModifiedBy, opt=>opt.MapFrom(x=>x.ModifiedByUserId.HasValue? new AI.Enterprise.Models.User.UserModel{Id = x.ModifiedByUserId.Value} : null ))
                ;
        }

        private static ProgrammingLanguages MapArrayToEnum(ProgrammingLanguages[] x)
        {
            if (x is null)
            {
                return ProgrammingLanguages.None;
            }

            // Folds with bitwise OR starting from None, so duplicates are harmless and an empty
            // array also yields None.
            return x.Aggregate(ProgrammingLanguages.None, (result, y) => result | y);
        }
        private static ProgrammingLanguages[] MapEnumToArray(ProgrammingLanguages x)
        {
            // None is filtered out because HasFlag with a zero value is true for every input.
            return Enum.GetValues<ProgrammingLanguages>().Where(y=> y != ProgrammingLanguages.None).Where(y => x.HasFlag(y)).ToArray();
        }
    }
}
