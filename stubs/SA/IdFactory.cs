// Stand-in for the SA plugin's SA.Common.Util.IdFactory: hands out increasing ids (used for
// local notification ids).
namespace SA.Common.Util
{
    public static class IdFactory
    {
        static int lastId;

        public static int NextId
        {
            get
            {
                lastId++;
                return lastId;
            }
        }
    }
}
