using System;
using System.Windows.Input;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace DradaLio.Models
{
    /// <summary>
    /// One answer choice for a screening question, stored per member; linked to its question row
    /// through UniqueQuestionId, which holds the question's local Id rather than QuestionID.
    /// </summary>
    public class ActiveAteAnswer : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        [ForeignKey(typeof(UserProfile)), MaxLength(20)]
        public int MemberID { get; set; }

        [ForeignKey(typeof(ActiveAteQuestion)), NotNull]
        public int UniqueQuestionId { get; set; }

        public string QuestionID { get; set; }

        public DateTimeOffset ServerModifiedOn { get; set; }

        public DateTimeOffset ClientModifiedOn { get; set; }

        public string AnswerNumber { get; set; }

        public string AnswerText { get; set; }

        public string AnswerDisplay { get; set; }

        public bool HasAnswerBeenChosen { get; set; }

        /// <summary>
        /// The internal setter keeps these two values writable only from inside this assembly.
        /// </summary>
        public string FormattedAnswerText { get; internal set; }

        public string FormattedAnswerTextHidden { get; internal set; }

        public bool IsEndAnswer { get; set; }

        /// <summary>
        /// The text the questions page shows for this answer.
        /// </summary>
        [Ignore]
        public string Content { get; set; }

        /// <summary>
        /// The state of the answer's button on the questions page; it becomes HasAnswerBeenChosen
        /// when the member moves on from the question.
        /// </summary>
        [Ignore]
        public bool IsSelected { get; set; }

        [Ignore]
        public Xamarin.Forms.Color CheckboxColor { get; set; } = Xamarin.Forms.Color.Default;

        [Ignore]
        public Xamarin.Forms.Color UncheckedColor { get; set; } = Xamarin.Forms.Color.Default;

        [Ignore]
        public Xamarin.Forms.Color FontColor { get; set; } = Xamarin.Forms.Color.Default;

        [Ignore]
        public bool MultipleAnsIsVisible { get; set; }

        [Ignore]
        public bool SingleAnsIsVisible { get; set; }

        /// <summary>
        /// Run when the answer's button is checked or unchecked.
        /// </summary>
        [Ignore]
        public ICommand AnswerTypeCommand { get; set; }
    }
}
