/*
 * Stores one question for a member as a SQLite row; each answer is an ActiveAteAnswer row whose
 * UniqueQuestionId foreign key points back to this Id.
 */
using System;
using System.Collections.Generic;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace DradaLio.Models
{
    public class ActiveAteQuestion : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        [ForeignKey(typeof(UserProfile)), MaxLength(20)]
        public int MemberID { get; set; }

        public string QuestionID { get; set; }

        public DateTimeOffset ServerModifiedOn { get; set; }

        public DateTimeOffset ClientModifiedOn { get; set; }

        public string QuestionNumber { get; set; }

        public string QuestionText { get; set; }

        public bool IsEndQuestion { get; set; }

        /// <summary>
        /// Cascading all operations lets SQLite-Net Extensions load and save these answers with
        /// their question; the list starts empty, never null.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ActiveAteAnswer> ActiveAteAnswerList { get; set; } = new List<ActiveAteAnswer>();
    }
}
