namespace DorvaVik.Api
{
    /// <summary>
    /// Marker interface for super job plug-ins, created by AppFactory.CreateSuperJob.
    /// </summary>
    public interface ISuperJob
    {
    }
}
