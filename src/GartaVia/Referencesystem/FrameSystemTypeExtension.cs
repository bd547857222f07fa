/*
 * Maps the four frame system types to 1 through 4 in the order FRAME, WEB, LONGITUDINAL, VERTICAL;
 * any other value gives -1.
 */
namespace GartaVia.Referencesystem
{
    public static class FrameSystemTypeExtension
    {
        public static int GetTypeNum(this FrameSystemType extensionParam)
        {
            switch (extensionParam)
            {
                case FrameSystemType.FRAME:
                    return 1;
                case FrameSystemType.WEB:
                    return 2;
                case FrameSystemType.LONGITUDINAL:
                    return 3;
                case FrameSystemType.VERTICAL:
                    return 4;
                default:
                    return -1;
            }
        }
    }
}
