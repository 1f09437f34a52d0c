/*
 * MAUI page that only loads its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace App6Yao.Views;

public partial class NewPage1 : ContentPage
{
	public NewPage1()
	{
		// Without this call the page shows none of its XAML content.
		this.InitializeComponent();

	}
}
