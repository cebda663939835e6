// Mapper configurations built the way callers build them, and an assertion for errors that
// AutoMapper wraps.
using AI.Enterprise.Mappings.Auth;
using AutoMapper;
using Xunit;

namespace Security.Tests;

internal static class Mappers
{
    /// <summary>Every profile of the library's assembly, as callers configure it.</summary>
    public static readonly IMapper All =
        new MapperConfiguration(cfg => cfg.AddMaps(typeof(AccessTokenMappingProfile).Assembly)).CreateMapper();

    /// <summary>One profile alone, for profiles that declare the same pairs as another.</summary>
    public static IMapper With<TProfile>() where TProfile : Profile, new() =>
        new MapperConfiguration(cfg => cfg.AddProfile<TProfile>()).CreateMapper();

    /// <summary>Asserts that the action fails with T, directly or wrapped by AutoMapper.</summary>
    public static T Throws<T>(Action action) where T : Exception
    {
        Exception? error = Assert.ThrowsAny<Exception>(action);
        while (error is AutoMapperMappingException && error.InnerException != null)
        {
            error = error.InnerException;
        }

        return Assert.IsType<T>(error);
    }
}
