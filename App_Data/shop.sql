-- The shop's database: the tables that the template functions read, the site settings row and the payment settings row.
create table config (id integer primary key, webname text, weburl text);
create table product (id integer primary key, vipprice real);
create table orderdetail (detailid integer primary key, username text, state integer, goods text, paids real,
  recepit text, address text, usertel text, postcode text, comments text);
create table orders (orderid integer primary key, detailid integer, id integer, productnum integer);
create table pay (id integer primary key, openpay integer, pays text, westid text, westback text,
  billid text, billkey text, billback text, chinaid text, chinakey text, chinaback text,
  epayid text, epaypwd text, epaykey text, paypalid text, paypalback text,
  sellerEmail text, securityCode text, TenPayKey text);

insert into config (id, webname, weburl) values (1, 'Online Shop', 'http://127.0.0.1:8080/');
insert into pay (id, openpay, pays, westid, westback, billid, billkey, billback, chinaid, chinakey, chinaback,
  epayid, epaypwd, epaykey, paypalid, paypalback, sellerEmail, securityCode, TenPayKey)
  values (1, 1, '1,2,3,4', '', '', '', '', '', '', '', '', '', '', '', '', '', 'seller@shop.example', '', '');
