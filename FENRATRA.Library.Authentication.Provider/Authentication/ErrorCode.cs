namespace FENRATRA.Library.Authentication
{
    public enum ErrorCode
    {
        UnknownError = 0,
        AuthModelNotSpecified,
        InvalidPIN,
        InvalidParameter,
        InvalidParameterValue,
        InvalidCredentials,
        ProviderNotInitialized,
        ProviderInitialization,
        ProviderError,
        ConfigureFault,
        LogonDeniedByApplication,
        UserDisabled,
        UserDeleted,
        UserLocked,
        UserExists,
        UserNotFound,
        UserReadOnly,
        NotAuthorized,
        AdminNotLoggedIn,
        RoleExists,
        RoleNotFound,
        RoleReadOnly,
        ContextExists,
        ContextNotFound,
        ContextReadOnly,
        ContextNoDelete,
        NotBelongToContext,
        OperationFault
    }
}
