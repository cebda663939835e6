/*
 * Maps users between the API model and the domain class, and maps pattern-matching rules between
 * the API model and the domain class. It turns the model's array of languages into one flags value
 * and back. On a rule, the full user object is reduced to the ID of the user who last modified it.
 * In the reverse direction, that ID becomes a user model with only `Id` set.
 */
using AI.Domain.User;
using AI.Enterprise.Models.Configs;
using AI.Enterprise.Models.User;
using AutoMapper;
using Messages.DataContracts.PmTaint;
using System;
using System.Linq;


namespace AI.Enterprise.Mappings
{
    public class PmRulesMappingProfile : Profile
    {
        public PmRulesMappingProfile()
        {
            MapPatterns();
        }

        private void MapPatterns()
        {
            // The audit fields and the auth provider are ignored on the domain side, so a user
            // mapped from the model leaves them at their defaults.
            CreateMap<UserModel, User>()
                .ForMember(p => p.AuthProvider, opt => opt.Ignore())
                .ForMember(p => p.CreatedDate, opt => opt.Ignore())
                .ForMember(p => p.ModifiedDate, opt => opt.Ignore())
                .ReverseMap();

            CreateMap<PmRuleModel, PmRule>()
                .ForMember(x => x.ProgrammingLanguages, opt => opt.MapFrom(x => MapArrayToEnum(x.ProgrammingLanguages)))
                .ForMember(
                x => x.ModifiedByUserId,
                opt => opt.MapFrom(x => x.ModifiedBy == null ? (Guid?)null : x.ModifiedBy.Id))
                .ForMember(x => x.IsReadOnly, opt => opt.Ignore())
                .ReverseMap()
                .ForMember(
                x => x.ProgrammingLanguages,
                opt => opt.MapFrom(x => MapEnumToArray(x.ProgrammingLanguages)))
                .ForMember(
                x => x.ModifiedBy,
                opt => opt.MapFrom(x => x.ModifiedByUserId == null ? null : new UserModel { Id = (Guid)x.ModifiedByUserId }));
        }

        /// <summary>
        /// A null array gives 0, and an empty array gives None. For example, single-bit members
        /// with values 1 and 4 are OR'ed into 5.
        /// </summary>
        private static ProgrammingLanguages MapArrayToEnum(ProgrammingLanguages[] x) =>
            x == null ? 0 : x.Aggregate(ProgrammingLanguages.None, (result, y) => result | y);

        /// <summary>
        /// None has to be filtered out because `HasFlag` of a zero value is true for every input.
        /// `Enum.GetValues` returns the members in ascending order of value, so the array comes out
        /// in that order.
        /// </summary>
        private static ProgrammingLanguages[] MapEnumToArray(ProgrammingLanguages x) =>
            Enum
                .GetValues<ProgrammingLanguages>()
                .Where(y => y != ProgrammingLanguages.None)
                .Where(y => x.HasFlag(y))
                .ToArray();
    }
}
