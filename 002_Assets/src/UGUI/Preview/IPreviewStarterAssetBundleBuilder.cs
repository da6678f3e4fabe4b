/*
 * Declares parameterless builder steps for a PreviewStarterAssetBundle; implementations supply
 * every value themselves.
 */
namespace UGUI.Preview
{
    public interface IPreviewStarterAssetBundleBuilder
    {
        void CreatePreviewStarter();
        void SetResourcePath();
        void SetStartAngle();
        void SetPerspectiveFlag();
        void SetViewSize();
        void SetCameraPosition();
        void SetCameraRotation();
        void SetPreviewShaderFlag();
        /// <summary>
        /// The interface itself imposes no call order before this.
        /// </summary>
        PreviewStarterAssetBundle GetPreviewStarter();
    }
}
