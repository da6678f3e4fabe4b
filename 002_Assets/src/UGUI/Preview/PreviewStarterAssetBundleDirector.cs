/*
 * Builds a PreviewStarterAssetBundle by calling the builder's steps in a fixed order, starting
 * with CreatePreviewStarter and ending with GetPreviewStarter, which returns the finished starter.
 */
namespace UGUI.Preview
{
// 作りたいオジェクトが複雑なので Builder で生成する
	public class PreviewStarterAssetBundleDirector
	{
		public PreviewStarterAssetBundle Create(IPreviewStarterAssetBundleBuilder builder) 
		{
			builder.CreatePreviewStarter();
			builder.SetResourcePath();
			builder.SetStartAngle();
			builder.SetPerspectiveFlag();
			builder.SetViewSize();
			builder.SetCameraPosition();
			builder.SetCameraRotation();
			builder.SetPreviewShaderFlag();
			
			return builder.GetPreviewStarter();
		}
	}
}
