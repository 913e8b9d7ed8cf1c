/*
 * Project info result: conversion and expiration dates as strings, the application version, and
 * the minimum and maximum supported major versions.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class ProjectInfo
    {
        public string ConversionDateUTC { get; set; }
        public string ExpirationDateUTC { get; set; }
        public string ApplicationVersion { get; set; }
        public int MinimumSupportedMajorVersion { get; set; }
        public int MaximumSupportedMajorVersion { get; set; }
    }

    public class GetProjectInfo
    {
        public ProjectInfo ProjectInfo { get; set; }
    }
}
