/*
 * Binding kinds, either one step or two steps; values start at 1, so the default 0 has no name.
 */
using System;

namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	[Serializable]
	public enum BindingType
	{
		SingleStep = 1,
		FirstStep = 2,
		SecondStep = 3
	}
}
