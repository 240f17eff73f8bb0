// Stand-in for the video management server's client SDK (Dranetia.Serenity): the schema switch of the layouts the SDK stores.
namespace Dranetia.Serenity.Utils
{
    public static class JsonSchemaHelper
    {
        /// <summary>
        /// Whether the layouts are checked against the test schema (the client's test layouts).
        /// </summary>
        public static bool IS_TEST_SCHEMA_ACTIVE;
    }
}
