/*
 * Nested classes shaped like a Serilog configuration section: a default minimum level with
 * Microsoft, Windows and System overrides, and a single sink with its name, path, rolling interval
 * and output template, all kept as unvalidated strings.
 */
namespace Signaling.Shared.Data
{
    public class SerilogConfig
    {
        public MinimumLevel MinimumLevel { get; set; }
        public WriteTo WriteTo { get; set; }
    }

    public class MinimumLevel
    {
        public string Default { get; set; }
        public Override Override { get; set; }
    }

    public class Override
    {
        public string Microsoft { get; set; }
        public string Windows { get; set; }
        public string System { get; set; }
    }

    public class WriteTo
    {
        public string Name { get; set; }
        public Args Args { get; set; }
    }

    public class Args
    {
        public string Path { get; set; }
        public string RollingInterval { get; set; }
        public string OutputTemplate { get; set; }
    }
}
