/*
 * Instead of a fixed string, this XAML markup extension returns a binding to the Value property of
 * a TranslationSource built from the stored tag.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualeRo.Translation
{
    internal sealed class TranslateExtension : MarkupExtension
    {
        private string tagToTranslate;
        public TranslateExtension(string tag)
        {
            this.tagToTranslate = tag;
        }

        public string GetKey()
        {
            return tagToTranslate;
        }

        public void SetKey(string tag)
        {
            tagToTranslate = tag;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Binding binding = new Binding("Value");
            binding.Source = new TranslationSource(tagToTranslate);           
            // Each evaluation gets its own source, which holds the tag as it is at that moment.
            return binding.ProvideValue(serviceProvider);
        }
    }
}
