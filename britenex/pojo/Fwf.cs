namespace britenex.pojo
{
    /// <summary>
    /// 服务费
    /// </summary>
    public class Fwf
    {
        //     `taxcode` VARCHAR(30) NOT NULL COMMENT '税号' ,
        public string taxcode { get; set; }
        //	`pro_id` VARCHAR(30) NOT NULL COMMENT '产品ID' ,
        public string pro_id { get; set; }
        //	`pro_name` VARCHAR(50) NOT NULL COMMENT '产品名称' ,
        public string pro_name { get; set; }
        //	`endtime` DATE NOT NULL COMMENT '结束日期' ,
        public string endtime { get; set; }
        //	`addr_name` VARCHAR(50) NOT NULL COMMENT '地址名称' ,
        public string addr_name{ get; set; }
        //	`addr_id` VARCHAR(30) NOT NULL COMMENT '地址ID' ,
        public string addr_id { get; set; }
        //	`je` VARCHAR(30) NOT NULL COMMENT '总金额' ,
        public string je { get; set; }
        //	`status` ENUM('background','available') NOT NULL COMMENT '费用状态'
        public string status { get; set; }
        //	`customer_id` VARCHAR(30) NOT NULL COMMENT '客户ID'
        public string customer_id { get; set; }
        //	`mc` VARCHAR(30) NOT NULL COMMENT '名称'
        public string mc { get; set; }
        //	`sl` VARCHAR(30) NOT NULL COMMENT '数量'
        public string sl { get; set; }
        //	`bz` VARCHAR(60) NOT NULL COMMENT '备注'
        public string bz { get; set; }

    }
}
