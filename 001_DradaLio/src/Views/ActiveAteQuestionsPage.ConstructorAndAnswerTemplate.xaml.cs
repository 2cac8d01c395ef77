/*
 * Builds the page and a data template for one answer: a label showing the answer's formatted text
 * and an SVG image derived from that same text. Visibility is switched by flags on the page's own
 * binding context rather than on each answer.
 */
using DradaLio.Models;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteQuestionsPage : BasePage
    {
        public ActiveAteQuestionsPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateAnswerTemplate()
        {
            return new DataTemplate(() =>
            {
                var answerLayout = new StackLayout();
                // With source set to the page, the path is read from the page's BindingContext, so
                // every answer row shows or hides together.
                answerLayout.SetBinding(IsVisibleProperty, new Binding("BindingContext.AnswerSectionVisible", source: this));

                var answerLabel = new Label();
                // With no explicit source, this binds to the item itself, so each row shows its
                // own answer text.
                answerLabel.SetBinding(Label.TextProperty, nameof(ActiveAteAnswer.FormattedAnswerText));
                answerLabel.SetBinding(IsVisibleProperty, new Binding("BindingContext.RegularTextAnswerVisible", source: this));
                answerLayout.Children.Add(answerLabel);

                var answerImage = new SvgCachedImage
                {
                    HeightRequest = 40d
                };
                answerImage.SetBinding(IsVisibleProperty, new Binding("BindingContext.EmojiAnswerVisible", source: this));
                Grid.SetRow(answerImage, 0);
                Grid.SetRowSpan(answerImage, 3);
                Grid.SetColumn(answerImage, 1);

                // The page's resources are checked first, then application resources; the
                // application indexer throws if neither defines the key.
                var statusConverter = (IValueConverter)(Resources.TryGetValue("AnswerStatusToSvgConverter", out var resource)
                    ? resource
                    : Application.Current.Resources["AnswerStatusToSvgConverter"]);
                // The converter maps the formatted text to the image source.
                answerImage.SetBinding(SvgCachedImage.SourceProperty, new Binding(nameof(ActiveAteAnswer.FormattedAnswerText), converter: statusConverter));
                answerLayout.Children.Add(answerImage);

                return answerLayout;
            });
        }
    }
}
