/*
 * Request and Result shapes for the knowledge article list, article detail and category calls,
 * using the same nested Request and Result pairing as the guitar tab models.
 */
using System;

namespace Evderix.Shared.HttpModels
{
    public class KnowledgeList
    {
        public KnowledgeList()
        {

        }

        public class Request
        {
            /// <summary>
            /// May be null to leave the category unset; PageIndex stays 0 unless assigned.
            /// </summary>
            public Guid? CategoryId { get; set; }
            public int PageIndex { get; set; }
        }
        public class Result
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
            public int PageView { get; set; }
        }

    }

    public class KnowledgeDetail
    {
        public KnowledgeDetail()
        {

        }

        public class Request
        {
            public Guid Id { get; set; }
        }
        public class Result
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
            public Guid CategoryId { get; set; }
            public string CategoryName { get; set; }
            public string Comment { get; set; }
            public DateTime CreateTime { get; set; }
            public int PageView { get; set; }
        }

    }

    public class KnowledgeCategory
    {
        public KnowledgeCategory()
        {

        }

        /// <summary>
        /// Empty, so the knowledge category request carries no parameters.
        /// </summary>
        public class Request
        {

        }
        public class Result
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
        }
    }
}
