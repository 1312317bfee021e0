using System;

namespace BRASATEC
{
    public static class UniqueIdentifier
    {
        public static string Generate()
        {
            // we only need to be able to do enough so on a single computer, we should never get a collision
            return Guid.NewGuid().ToString();
        }
    }
}
