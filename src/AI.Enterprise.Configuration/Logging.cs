/*
 * Contract form of the logging settings: a level and a list of log targets.
 */
namespace AI.Enterprise.Configuration;

/// <summary>
/// Implicit values run from Debug = 0 to Off = 6, with Debug placed before Trace.
/// </summary>
public enum LogLevel
{
    Debug,
    Trace,
    Info,
    Warn,
    Error,
    Fatal,
    Off
}

/// <summary>
/// An empty marker interface that lets both target kinds share one Targets list.
/// </summary>
public interface ITargetSettings
{
}

public class LoggerSettings
{
    public LogLevel Level { get; set; }
    /// <summary>
    /// The list can hold any number of targets of any kind, while LogSettings has a single Splunk
    /// slot and a single Elasticsearch slot.
    /// </summary>
    public List<ITargetSettings> Targets { get; set; } = new();
}

public class SplunkSettings : ITargetSettings
{
    public string? Host { get; set; }
    public int Port { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsStructured { get; set; }
}

public class ElasticSearchSettings : ITargetSettings
{
    public string? Host { get; set; }
    public int Port { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsStructured { get; set; }
}
