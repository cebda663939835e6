/*
 * Domain form of the logging settings: a level with one Splunk slot and one Elasticsearch slot.
 */
using AI.Enterprise.Configuration;

namespace AI.Domain.Logging;

public enum ScopeType
{
    Splunk,
    ElasticSearch
}

public class LogSettings
{
    public LogLevel Level { get; set; }
    public SplunkTarget? Splunk { get; set; }
    public ElasticSearchTarget? ElasticSearch { get; set; }
}

public class SplunkTarget
{
    public string? Host { get; set; }
    public int Port { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsStructured { get; set; }
}

public class ElasticSearchTarget
{
    public string? Host { get; set; }
    public int Port { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsStructured { get; set; }
}
