namespace ShareLoading
{
	/// <summary>
	/// The loading indicator: a Bootstrap spinner.
	/// </summary>
	public class Loadding : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "spinner-border");
			builder.AddAttribute(2, "role", "status");
			builder.CloseElement();
		}
	}
}
