/*
 * Translates logging settings between the contract form (`LoggerSettings`, with a list of targets)
 * and the domain form (`LogSettings`, with one Splunk slot and one Elasticsearch slot), and
 * between the domain form and its API model. The two level dictionaries translate the level in
 * both directions, and an unknown level throws. Target objects are copied by hand inside the
 * construction delegates, so the matching members are ignored to keep AutoMapper from filling them
 * as well. A separate converter maps a target object to its `ScopeType`.
 */
using AI.Domain.Logging;
using AI.Enterprise.Configuration;
using AI.Enterprise.Models.Logging;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities.Common.Extensions;

namespace AI.Enterprise.Mappings
{
	public class LogSettingsMappingProfile : Profile
    {
		public LogSettingsMappingProfile()
        {
			MapLogSettings();
		}
        private void MapLogSettings()
        {
            // Splunk and ElasticSearch are ignored because the construction delegate below already
            // fills them from the list of targets.
            this.CreateMap<LoggerSettings, LogSettings>()
                .ForMember(x => x.Splunk, opt => opt.Ignore())
                .ForMember(x => x.ElasticSearch, opt => opt.Ignore())
                .ConstructUsing((p, _) =>
                {
                    var logSettings = new LogSettings { };
                    // A level with no entry in the dictionary throws instead of falling back to a
                    // default.
                    if (!_logLevelMapContractsToEnterprise
                        .TryGetValue(p.Level, out var logLevel))
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    logSettings.Level = logLevel;
                    if (!p.Targets.IsEmpty())
                    {
                        // Each target is matched by its runtime type, and each match overwrites
                        // the slot. With two Splunk targets in the list, only the later one is
                        // kept. Targets of any other type are skipped without error.
                        foreach (var target in p.Targets)
                        {
                            SplunkSettings? splunk = target as SplunkSettings;
                            if (splunk != null)
                            {
                                logSettings.Splunk = new SplunkTarget
                                {                                    
                                    Host = splunk.Host,
                                    Port = splunk.Port,
                                    IsEnabled = splunk.IsEnabled,
                                    IsStructured = splunk.IsStructured
                                };
                                // Skips the Elasticsearch type check once the target is known to
                                // be a Splunk target.
                                continue;
                            }
                            ElasticSearchSettings? elasticSearch = target as ElasticSearchSettings;
                            if (elasticSearch != null)
                            {
                                logSettings.ElasticSearch = new ElasticSearchTarget
                                {
                                    Host = elasticSearch.Host,
                                    Port = elasticSearch.Port,
                                    IsEnabled = elasticSearch.IsEnabled,
                                    IsStructured = elasticSearch.IsStructured
                                };
                            }
                        }
                    }
                    return logSettings;
                });

            // Rebuilds the list of targets from the two slots. Splunk is added first and
            // Elasticsearch second, so a round trip can change the original order of the list. A
            // null slot adds nothing.
            this.CreateMap<LogSettings, LoggerSettings>()
                .ForMember(x => x.Targets, opt => opt.Ignore())
                .ConstructUsing((p, _) =>
                {
                    var loggerSettings = new LoggerSettings { };
                    // This direction uses the inverted dictionary, which keeps the translation
                    // symmetric with the opposite map.
                    if (!_logLevelMapContractsFromEnterprise
                        .TryGetValue(p.Level, out var logLevel))
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    loggerSettings.Level = logLevel;
                    if (p.Splunk != null)
                    {
                        loggerSettings.Targets.Add(new SplunkSettings
                        {
                            Host = p.Splunk.Host,
                            Port = p.Splunk.Port,
                            IsEnabled = p.Splunk.IsEnabled,
                            IsStructured = p.Splunk.IsStructured
                        });
                    }
                    if (p.ElasticSearch != null)
                    {
                        loggerSettings.Targets.Add(new ElasticSearchSettings
                        {
                            Host = p.ElasticSearch.Host,
                            Port = p.ElasticSearch.Port,
                            IsEnabled = p.ElasticSearch.IsEnabled,
                            IsStructured = p.ElasticSearch.IsStructured
                        });
                    }
                    return loggerSettings;
                });

            // Does the same as the map above, but starts from the API model instead of the domain
            // object, so the API model can be turned into contract settings in one step.
            this.CreateMap<LogSettingsModel, LoggerSettings>()
                .ForMember(x => x.Targets, opt => opt.Ignore())
                .ConstructUsing((p, _) =>
                {
                    var loggerSettings = new LoggerSettings { };
                    if (!_logLevelMapContractsFromEnterprise
                        .TryGetValue(p.Level, out var logLevel))
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    loggerSettings.Level = logLevel;
                    if (p.Splunk != null)
                    {
                        loggerSettings.Targets.Add(new SplunkSettings
                        {
                            Host = p.Splunk.Host,
                            Port = p.Splunk.Port,
                            IsEnabled = p.Splunk.IsEnabled,
                            IsStructured = p.Splunk.IsStructured
                        });
                    }
                    if (p.ElasticSearch != null)
                    {
                        loggerSettings.Targets.Add(new ElasticSearchSettings
                        {
                            Host = p.ElasticSearch.Host,
                            Port = p.ElasticSearch.Port,
                            IsEnabled = p.ElasticSearch.IsEnabled,
                            IsStructured = p.ElasticSearch.IsStructured
                        });
                    }
                    return loggerSettings;
                });
            // Maps a target object to its scope. Any target type other than the two listed throws,
            // and the message gives the type name.
            this.CreateMap<ITargetSettings, ScopeType>()
                .ConvertUsing((value, _) =>
                {
                    switch (value)
                    {
                        case SplunkSettings _:
                            return ScopeType.Splunk;
                        case ElasticSearchSettings _:
                            return ScopeType.ElasticSearch;
                        default:
                            throw new ArgumentOutOfRangeException(value.GetType().Name, $"Couldn't map {value.GetType().Name} on ScopeType.");
                    }
                });

            // These three maps use AutoMapper's naming conventions in both directions. There is no
            // custom level translation between the domain and API forms.
            this.CreateMap<ElasticSearchTarget, ElasticSearchTargetModel>().ReverseMap();
            this.CreateMap<SplunkTarget, SplunkTargetModel>().ReverseMap();
            this.CreateMap<LogSettings, LogSettingsModel>().ReverseMap();
        }
        /// <summary>
        /// The keys and values are the same members, so the lookup acts as a whitelist of the
        /// accepted levels.
        /// </summary>
        private static readonly Dictionary<LogLevel, LogLevel> _logLevelMapContractsToEnterprise = new Dictionary<LogLevel, LogLevel>
        {
            [LogLevel.Debug] = LogLevel.Debug,
            [LogLevel.Trace] = LogLevel.Trace,
            [LogLevel.Info] = LogLevel.Info,
            [LogLevel.Warn] = LogLevel.Warn,
            [LogLevel.Error] = LogLevel.Error,
            [LogLevel.Fatal] = LogLevel.Fatal,
            [LogLevel.Off] = LogLevel.Off
        };
        /// <summary>
        /// Static field initializers run in the order they appear in the source, so this field must
        /// stay below the dictionary it inverts, or that dictionary would still be null here. The
        /// inversion needs unique values, because `ToDictionary` throws on a duplicate key.
        /// </summary>
        private static readonly Dictionary<LogLevel, LogLevel> _logLevelMapContractsFromEnterprise = _logLevelMapContractsToEnterprise.ToDictionary(x => x.Value, x => x.Key);
    }
}
