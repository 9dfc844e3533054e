/*
 * Pairs a response value with a callback and a Guid id. Both constructors go through Init: the
 * two-argument form generates a fresh Guid, and the three-argument form keeps the id it is given.
 */
using Bellaria.Azure;
using System;

namespace Bellaria
{
    public class BellariaHandle<T, Y>
    {
        public BellariaHandle(T response, Y callback, Guid guid)
        {
            Init(response, callback, guid);
        }

        public BellariaHandle(T response, Y callback)
        {
            Init(response, callback, Guid.NewGuid());
        }

        public T Response { get; set; }

        public Y Callback { get; set; }

        public Guid Id { get; set; }

        private void Init(T response, Y callback, Guid guid)
        {
            Callback = callback;
            Response = response;
            Id = guid;
        }
    }
}
