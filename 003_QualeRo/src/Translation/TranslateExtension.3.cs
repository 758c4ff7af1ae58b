/*
 * Lets XAML write a translation key directly in markup: ProvideValue wraps the key in a
 * TranslationSource and returns a binding to it.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualeRo.Translation
{
        internal sealed class TranslateExtension: MarkupExtension
        {
                public TranslateExtension(string key)
                {
                        Key = key;
                }

                public string Key { get; set; }

                public override object ProvideValue(IServiceProvider serviceProvider)
                {
                        // The path names TranslationSource.Value, so each translated element
                        // rebinds whenever that property raises a change notification.
                        var binding = new Binding(nameof(TranslationSource.Value));
                        // Each markup use gets its own TranslationSource built from its own key.
                        binding.Source = new TranslationSource(Key);
                        // Delegating to Binding.ProvideValue lets WPF resolve the binding against
                        // the actual target property.
                        return binding.ProvideValue(serviceProvider);
                }
        }
}
