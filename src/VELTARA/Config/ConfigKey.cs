/*
 * Names the settings for proxy, time stamping, revocation checking and signing defaults. Members
 * have no explicit values, so each takes its declaration position from 0; inserting or reordering
 * members changes the integer of every later one.
 */
namespace VELTARA.Config
{
    public enum ConfigKey
    {
        UseProxy,
        AutoDetectProxy,
        UsePxAuth,
        BypassPxForLocal,
        PxAddress,
        PxPort,
        PxUsername,
        PxPassword,
        UseTsa,
        TsaAddress,
        AllowedOnlineCheckingCert,
        AllowedOCSPForCheckingSigningCert,
        RevocationMode,
        AdditionalCrls,
        EndpointAddress,
        CACertInstalled,
        DefaultProfileId,
        SignOptions,
        UseCades,
        IsPSS
    }
}
