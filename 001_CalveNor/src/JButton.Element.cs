using UnityEngine;

public partial class JButton
{
	public partial class Element
	{
		/// <summary>
		/// Keeps how the element is now as its initial state: the animations start from it.
		/// </summary>
		public void SetInitialValues()
		{
			if (gameObject != null)
				StatoInizialeElemento.Di(gameObject, graphic);
		}

		/// <summary>
		/// Runs this element's animations of the given type.
		/// </summary>
		public void DoAnimation(JButton.AnimationType animationType, bool instant = false)
		{
			if (gameObject == null)
				return;
			AnimationParameters parameters = scale?.GetParametersInBaseAnimationType(animationType);
			if (SCALE && parameters != null)
			{
				parameters.useRectTransform = scale.useRectTransform;
				parameters.Run(null, gameObject, instant);
			}
			parameters = movement?.GetParametersInBaseAnimationType(animationType);
			if (MOVEMENT && parameters != null)
				parameters.Run(null, gameObject, instant);
			parameters = rotation?.GetParametersInBaseAnimationType(animationType);
			if (ROTATION && parameters != null)
				parameters.Run(null, gameObject, instant);
			parameters = color?.GetParametersInBaseAnimationType(animationType);
			if (COLOR && parameters != null && graphic != null)
				parameters.Run(null, graphic, instant);
		}
	}
}
