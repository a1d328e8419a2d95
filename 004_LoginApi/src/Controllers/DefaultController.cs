/*
 * Minimal Web API controller that answers GET api/Default with fixed values and accepts POST, PUT
 * and DELETE without doing anything.
 */
using System.Collections.Generic;
using System.Web.Http;


namespace LoginApi.Controllers
{
    public class DefaultController : ApiController
    {
        // GET: api/Default
        public IEnumerable<string> Get()
        {
        
            return new string[] { "value1", "value2" };
        }
        // GET: api/Default/5
        public string Get(int id)
        {
            // Returns "123" whatever id is requested.
            return "123";
        }
        // GET: api/Default?name=&pwd=
        public bool Get(string name, string pwd)
        {
           
            // Every name and password pair is answered with false.
            return false;
        }


        // POST: api/Default
        public void Post([FromBody] string value)
        {

        }

        // PUT: api/Default/5
        public void Put(int id, [FromBody] string value)
        {
        }

        // DELETE: api/Default/5
        public void Delete(int id)
        {
        }
    }
}
