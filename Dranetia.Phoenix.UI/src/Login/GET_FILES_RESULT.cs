/*
 * Lists the possible outcomes of getting files, where zero means success.
 */
namespace Dranetia.Phoenix.UI.Login
{
    public enum GET_FILES_RESULT
    {
        SUCCESS = 0,
        FILE_NOT_FOUND = 1,
        DESERIALIZE_ERROR = 2,
        AUTHENTICATION_ERROR = 3,
        CONNECTION_ERROR = 4,
    }
}
