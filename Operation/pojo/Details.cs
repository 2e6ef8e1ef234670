/*
 * Carries one dispatch record as plain instance properties. dispatch_id, taxcode, cust_name,
 * question_content and question_answer share their names with the DISPATCH_INFO elements read in
 * W_PassiveService.findPDXX.
 */
using System;

namespace Operation.pojo
{
    public class Details
    {
        public String No { set; get; }

        public String dispatch_id { set; get; }

        public String taxcode { set; get; }

        public String cust_name { set; get; }

        public String product_name{ set; get; }

        public String question_content{ set; get; }

        public String question_answer{ set; get; }

        public String question_supplement { set; get; }
    }
}
