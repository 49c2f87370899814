/*
 * Request and Result shapes for the guitar tab list, tab detail and category calls. Each pair is
 * nested in an empty outer class, so every call's types can share the names Request and Result.
 */
using System;

namespace Evderix.Shared.HttpModels
{
    public class GuitarTabList
    {
        public GuitarTabList()
        {

        }

        public class Request
        {
            /// <summary>
            /// Nullable, so a list request may leave the category unset; PageIndex is 0, and Key
            /// and Initial are null, when not assigned.
            /// </summary>
            public Guid? CategoryId { get; set; }
            public int PageIndex { get; set; }
            public string Key { get; set; }
            public string Initial { get; set; }
        }
        public class Result
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
            public int PageView { get; set; }
            public int FileSize { get; set; }
            public Guid CategoryId { get; set; }
            public string CategoryName { get; set; }
        }

    }

    public class GuitarTabDetail
    {
        public GuitarTabDetail()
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
            public int PageView { get; set; }
            public string Initial { get; set; }
            public int FileSize { get; set; }
        }

    }

    public class GuitarTabCategory
    {
        public GuitarTabCategory()
        {

        }

        /// <summary>
        /// Has no members, so a category request carries no parameters.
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
